/*
 * Keeps up to twenty buff icons in a grid, keyed by buff ID. Awake fills a pool with twenty icons
 * parented under the grid. add_buff and redraw_buff share one path that finds or takes an icon for
 * the ID and updates it, while remove_buff and OnDisable hide icons and drop their IDs.
 */
using PelreVio;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
	public sealed class UIComponent_BuffContainer : UIComponent
	{
		private const int MAX_ICON = 20;

		[SerializeField]
		private UIComponent_Buff templateBuff;
		[SerializeField]
		private GridLayoutGroup gridLayout;
		[SerializeField]
		private RectTransform gridLayoutTransform;

		private Dictionary<int, UIComponent_Buff>					buffDic;
		private Incoming.Script.GameObjectPool<UIComponent_Buff>	icons;

		static Dictionary<string, int> js;

		static Dictionary<string, int> jt;

		public void Awake()
		{
			buffDic	= new Dictionary<int, UIComponent_Buff>();
			icons	= new Incoming.Script.GameObjectPool<UIComponent_Buff>(templateBuff.gameObject, MAX_ICON);

			for (int i = 0; i < MAX_ICON; ++i)
			{
				icons.GetObject().transform.SetParent(gridLayoutTransform, false);
			}

			gridLayout.enabled = true;
		}

		public void OnDisable()
		{
			foreach (UIComponent_Buff buff in buffDic.Values)
			{
				buff.SetActive(false);
			}
			buffDic.Clear();
		}

		private void OnDestroy()
		{
			icons.ClearAndDispose();
		}

		public override void ReceiveThisCommand(string _command)
		{
			// add_buff		= id:..;icon:..;time:..
			// remove_buff	= id:..
			// redraw_buff	= id:..;icon:..;time:..

			// buff ops are (id, icon, time)

			string[] spl = _command.Split('=');
			switch (spl[0])
			{
				case "add_buff":
				case "redraw_buff":
					{
						string[] commands = spl[1].Split(';');

						UIComponent_Buff bd = null;

						// Pairs are applied in order and only id sets bd, so id must come first;
						// e.g. "add_buff=id:7;icon:Shield;time:5" picks buff 7's icon, then sets
						// its sprite and time.
						for (int j = 0; j < commands.Length; ++j)
						{
							string[] spl2 = commands[j].Split(':');
							switch (spl2[0])
							{
								case "id":
									int id = int.Parse(spl2[1]);

									// An ID already on show is reused, so add_buff for an existing
									// ID behaves like redraw_buff.
									if (buffDic.ContainsKey(id))
									{
										bd = buffDic[id];
									}
									else
									{
										icons.GetObject(out bd);
										buffDic.Add(id, bd);
										bd.SetActive(true);
									}

									break;

								case "icon":
									bd.ChangeIcon(spl2[1]);
									break;

								case "time":
									bd.ChangeTime(float.Parse(spl2[1]));
									break;
							}
						}
						break;
					}
				case "remove_buff":
					{
						string[] spl2 = spl[1].Split(':');
						// Takes the value after the first colon without checking the key, and an
						// unknown ID is ignored.
						int id = int.Parse(spl2[1]);

						if (buffDic.ContainsKey(id))
						{
							buffDic[id].SetActive(false);
							buffDic.Remove(id);
						}

						break;
					}
			}
		}
	}
}
