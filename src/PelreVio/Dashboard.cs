/*
 * Builds a progress summary of stars, achievements and hero levels from PELVITIXContainer and
 * sends it to the UI as one message. Awake sends it once and clears the static dirty flag.
 * OnEnable sends it again only while that flag is set, and the flag is never set in this class.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelreVio
{
	public sealed class Dashboard : MonoBehaviour
	{	
		//数据改变了标志
		public static bool dirty = false;
		
		public int CurStarCount
		{
			get
			{
				int total = 0;
				// Adds normal and epic stars across all chapters.
				for(int cnt = PELVITIXContainer.instance.chapterList.Count, ind = 0; ind < cnt; ind++)
				{
					PELVITIXNode_Chapter node = PELVITIXContainer.instance.chapterList.GetValueWithIndex(ind);
					total += node.NormalStarCount;
					total += node.EpicStarCount;
				}
				return total;
			}
		}
		
		public int TotalStarCount
		{
			get
			{
				int total = 0;
				for(int cnt = PELVITIXContainer.instance.chapterList.Count, ind = 0; ind < cnt; ind++)
				{
					PELVITIXNode_Chapter node = PELVITIXContainer.instance.chapterList.GetValueWithIndex(ind);
					total += node.LevelCount;
				}
				// Each level counts for six stars, so 10 levels give 60.
				return total * 6;
			}
		}
		
		public int CurAchievementCount
		{
			get
			{
				int total = 0;
				Dictionary<int, PELVITIXNode_Achievement>.Enumerator keyNode = PELVITIXContainer.instance.achievements.GetDictionaryEnumerator();
				while(keyNode.MoveNext())
				{
					if(keyNode.Current.Value.isFinished)
						total++;
				}
				return total;
			}
		}
		
		public int TotalAchievementCount
		{
			get
			{
				return PELVITIXContainer.instance.achievements.Count;
			}
		}
		
		public int CurHeroLevels
		{
			get
			{
				int total = 0;
				Dictionary<int, PELVITIXNode_Hero>.Enumerator hero = PELVITIXContainer.instance.heroList.GetDictionaryEnumerator();
				while(hero.MoveNext())
				{
					total += hero.Current.Value.level;
				}
				return total;
			}
		}
		
		public int TotalHeroLevels
		{
			get
			{
				// Each hero counts for 50 levels, so 4 heroes give 200.
				return PELVITIXContainer.instance.heroList.Count * 50;
			}
		}
		
		void Awake()
		{
			NotifyUI();
			// Unity runs Awake before the first OnEnable, so clearing here stops that first
			// OnEnable from sending the same data twice.
			dirty = false;
		}
	
		public void OnEnable ()
		{
			if(dirty) NotifyUI();
		}
		
		void NotifyUI()
		{
			// The message looks like "redraw_record=curstar:12;totalstar:60;..." with key:value
			// pairs separated by ';'.
			MessageExchanger.SendToUI("redraw_record=" +
							"curstar:" + CurStarCount +
							";totalstar:" + TotalStarCount +
							";curachi:" + CurAchievementCount +
							";totalachi:" + TotalAchievementCount +
							";curhero:" + CurHeroLevels +
							";totalhero:" + TotalHeroLevels);
		}
	}
}
