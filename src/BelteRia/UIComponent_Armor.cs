/*
 * Fills one armor shop entry from a command string and turns its two buttons into purchase or
 * upgrade requests. Apart from the new-tag toggles, a command is a ';'-separated list of key:value
 * pairs applied in order, and values stay in fields between calls. After the loop, level text,
 * progress bars and button labels are rebuilt only if the command carried cur or spellcur. The
 * click handlers read the current button labels to pick which command to send to PELVITIXContainer
 * or which message window to ask UIController for.
 */
using PelreVio;
using UnityEngine;
using UnityEngine.UI;

using Incoming.UIExtension;
using System.Text;
using System.Collections.Generic;

namespace BelteRia
{
	public class UIComponent_Armor : UIComponent
	{
		[SerializeField]
		private Text textName;
		[SerializeField]
		private Text textDesc;
		[SerializeField]
		private Text textRequire;
		[SerializeField]
		private Text textEffect;
		[SerializeField]
		private Image imageIcon;
		[SerializeField]
		private Image imageCurrencyIcon;
		[SerializeField]
		private Text textLevel;
		[SerializeField]
		private UITextNumber textPrice;
		[SerializeField]
		private Image imageProgress;

		[SerializeField]
		private Image imageSpellIcon;
		[SerializeField]
		private Image imageSpellCurrencyIcon;
		[SerializeField]
		private Text textSpellName;
		[SerializeField]
		private Text textSpellDescribe;
		[SerializeField]
		private Text textSpellPrice;
		[SerializeField]
		private Text textSpellLevel;
		[SerializeField]
		private Slider sliderSpellProgress;
		[SerializeField]
		private Text textButtonSpellBuy;

		[SerializeField]
		private Text textButtonBuy;

		[SerializeField]
		private Image[] imageStars = new Image[5];
		[SerializeField]
		private GameObject newTag;

		[SerializeField]
		private Button buttonBuy;
		[SerializeField]
		private Button buttonSpellBuy;

		/// <summary>
		/// Armor level values; max persists between commands, so a command holding only cur still
		/// divides by the last max received.
		/// </summary>
		private int max;
		private int cur;
		private int spellMax;
		private int spellCur;
		/// <summary>
		/// Last stars value, kept so the MAXED check still works when cur arrives in a later
		/// command than stars.
		/// </summary>
		private int curStarCount;

		/// <summary>
		/// Set only by cur and spellcur during parsing; they gate the level rebuild after the loop.
		/// </summary>
		private bool isLevelChanged;
		private bool isSpellLevelChanged;

		static Dictionary<string, int> jj;

		static Dictionary<string, int> jk;

		static Dictionary<string, int> jl;

		static Dictionary<string, int> jm;

		public override void ReceiveThisCommand(string _command)
		{
			if (_command == "shownewtag")
			{
				newTag.SetActive(true);
				return;
			}

			if (_command == "hidenewtag")
			{
				newTag.SetActive(false);
				return;
			}

			// name        : 이름
			// describe    : 설명
			// requirement : 요구사항
			// effect      : 효과
			// icon        : 아이콘
			// currency    : 요구재화    = gold, supergold만 가능
			// price       : 가격
			// stars       : 별 값

			isLevelChanged = false;
			isSpellLevelChanged = false;
			// Each pair is split on ':', so only the text between the first and second colon is
			// used as the value; e.g. "name:Iron Plate" sets the name to "Iron Plate".
			string[] command = _command.Split(';');
			for (int i = 0; i < command.Length; ++i)
			{
				string[] command_detail = command[i].Split(':');
				switch (command_detail[0])
				{
					case "id":
						gameObject.name = command_detail[1];
						break;

					case "name":
						textName.text = command_detail[1];
						break;

					case "describe":
						textDesc.text = command_detail[1];
						break;

					case "requirement":
						textRequire.text = command_detail[1];
						break;

					case "effect":
						textEffect.text = command_detail[1];
						break;

					case "icon":
						imageIcon.sprite = AdvancedSpriteContainer.GetSprite(command_detail[1]);
						imageSpellIcon.sprite = imageIcon.sprite;
						break;

					case "currency":
						switch (command_detail[1])
						{
							case "gold":
								imageCurrencyIcon.sprite = AdvancedSpriteContainer.GetSprite("Money");
								break;

							case "supergold":
								imageCurrencyIcon.sprite = AdvancedSpriteContainer.GetSprite("Star");
								break;
						}
						break;

					case "upgradecurrency":
						switch (command_detail[1])
						{
							case "gold":
								imageCurrencyIcon.sprite = AdvancedSpriteContainer.GetSprite("Money");
								break;

							case "supergold":
								imageCurrencyIcon.sprite = AdvancedSpriteContainer.GetSprite("Star");
								break;
						}
						break;
					case "price":
						textPrice.text = command_detail[1];
						break;

					case "unlocked":
						if (command_detail[1] == "1")
						{
							textButtonBuy.text = "UPGRADE";
							buttonSpellBuy.interactable = true;
						}
						else
						{
							// Reads the first character of the requirement text set earlier, so
							// requirement must come before unlocked in this or an earlier command.
							if (textRequire.text[0] == '<')     // or부분
							{
								textButtonBuy.text = "PURCHASE";
								textButtonSpellBuy.text = "LOCKED";
								buttonSpellBuy.interactable = false;
							} else
							{
								textButtonBuy.text = "LOCKED";  // and 부분
								textButtonSpellBuy.text = "LOCKED";
								buttonSpellBuy.interactable = false;
							}
						}
						break;

					case "stars":
						// Star counts 0 to 5 are supported: stars below the count turn white and
						// the rest dark blue; e.g. 3 lights stars 0-2 and dims 3-4. A count above
						// 5 runs past the five-element imageStars array.
						int starCount = System.Convert.ToInt32(command_detail[1]);

						curStarCount = starCount;

						for (int j = 0; j < starCount; ++j)
						{
							imageStars[j].color = Color.white;
						}

						for (int j = starCount; j < 5; ++j)
						{
							imageStars[j].color = UIController.DarkBlueColor;
						}
						break;

					case "max":
						max = System.Convert.ToInt32(command_detail[1]);
						break;

					case "cur":
						cur = System.Convert.ToInt32(command_detail[1]);
						isLevelChanged = true;
						break;

					case "spellupgradecurrency":
						switch (command_detail[1])
						{
							case "gold":
								imageSpellCurrencyIcon.sprite = AdvancedSpriteContainer.GetSprite("Money");
								break;

							case "supergold":
								imageSpellCurrencyIcon.sprite = AdvancedSpriteContainer.GetSprite("Star");
								break;
						}
						break;
					case "spellmax":
						spellMax = System.Convert.ToInt32(command_detail[1]);
						break;

					case "spellcur":
						spellCur = System.Convert.ToInt32(command_detail[1]);
						isSpellLevelChanged = true;
						break;

					case "spellprice":
						textSpellPrice.text = command_detail[1];
						break;

					case "spellname":
						textSpellName.text = command_detail[1];
						break;

					case "spelldescribe":
						textSpellDescribe.text = command_detail[1];
						break;
				}
			}

			// Runs after the whole list is parsed, so key order inside one command does not
			// matter; e.g. cur:3;max:5 shows 3/5 and fills the bar to 0.6.
			if (isLevelChanged)
			{
				var sb = new StringBuilder(5);
				sb.Append("LEVEL\r\n         <size=15>");
				sb.Append(cur.ToString());
				sb.Append("/");
				sb.Append(max.ToString());
				sb.Append("</size>");

				textLevel.text = sb.ToString();
				imageProgress.fillAmount = (float)cur / max;

				// MAXED needs both the top level and five stars; otherwise the label is reset to
				// UPGRADE, overriding whatever unlocked set in the same command.
				if (cur >= max && curStarCount == 5)
				{
					textButtonBuy.text = "MAXED";
					buttonBuy.interactable = false;
				} else
				{
					textButtonBuy.text = "UPGRADE";
				}
			}

			if (isSpellLevelChanged)
			{
				var sb = new StringBuilder(4);
				sb.Append("LEVEL ");
				sb.Append(spellCur.ToString());
				sb.Append("/");
				sb.Append(spellMax.ToString());

				textSpellLevel.text = sb.ToString();
				sliderSpellProgress.value = (float)spellCur / spellMax;

				// Unlike the armor itself, the spell counts as maxed on level alone.
				if (spellCur >= spellMax)
				{
					textButtonSpellBuy.text = "MAXED";
					buttonSpellBuy.interactable = false;
				}
				else
				{
					textButtonSpellBuy.text = "UPGRADE";
				}
			}
		}

		/// <summary>
		/// PURCHASE and LOCKED both send a buy request and UPGRADE sends an upgrade request, each
		/// tagged with indexInAdvancedScrollLayout; any other label, such as MAXED, only shows a
		/// notice.
		/// </summary>
		public void OnBuyClick()
		{
			if (textButtonBuy.text == "PURCHASE" || textButtonBuy.text == "LOCKED")
			{
				PELVITIXContainer.instance.ReceiveThisCommand("buy_armor=" + indexInAdvancedScrollLayout);
			}
			else if (textButtonBuy.text == "UPGRADE")
			{
				PELVITIXContainer.instance.ReceiveThisCommand("upgrade_armor=" + indexInAdvancedScrollLayout);
			}
			else
			{
				UIController.instance.RecieveThisCommand("show_window=title:Hey!;message:It can't upgrade any more");
			}
		}

		/// <summary>
		/// Only an UPGRADE label sends a request; MAXED gets the top-level notice and every other
		/// label, including LOCKED, gets the purchase-first notice.
		/// </summary>
		public void OnSpellBuyClick()
		{
			if (textButtonSpellBuy.text == "UPGRADE")
			{
				PELVITIXContainer.instance.ReceiveThisCommand("upgrade_armor_spell=" + indexInAdvancedScrollLayout);
			}
			else if (textButtonSpellBuy.text == "MAXED")
			{
				UIController.instance.RecieveThisCommand("show_window=title:Hey!;message:It's already in the top level.");
			}
			else
			{
				UIController.instance.RecieveThisCommand("show_window=title:Hey!;message:Purchase this armor first.");
			}
		}
	}
}
