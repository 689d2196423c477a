/*
 * Sorts hero saves: heroes with a nonzero IsOnBattle value come first, ordered by that value
 * ascending; the rest follow by higher quality, then higher level, then lower id.
 */
using System.Collections.Generic;


public class HeroComparer : IComparer<HeroSave>
{
	#region IComparer implementation

	public int Compare (HeroSave a, HeroSave b)

	{
		//是出战英雄
		int ai=GameManager.GetInstance().IsOnBattle(a.id);
		int bi=GameManager.GetInstance().IsOnBattle(b.id);
		RoleInfo r1=GameManager.GetInstance().GetHeroInfo(a.id);
		RoleInfo r2=GameManager.GetInstance().GetHeroInfo(b.id);
		if(ai==0&&bi!=0)
		{return 1;}
		if((ai==0&&bi==0)||(ai!=0&&bi!=0))
		{
			if(ai!=0)
			{
				if(ai>bi)
				{return 1;}
				else if(ai==bi)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				// Returning 1 when a's quality is lower puts higher quality first, e.g. quality 3
				// before quality 2; level then breaks ties the same way.
				if(r1.quality<r2.quality)
				{
					return 1;
				}
				else if(r1.quality==r2.quality)
				{
					if(a.lv<b.lv)
					{
						return 1;
					}
					else if(a.lv==b.lv)
					{
						if(r1.id>r2.id)
						{
							return 1;
						}
						else if (r1.id==r2.id)
						{
							return 0;
						}
						else
						{
							return -1;
						}
						
					}
					else
					{
						return -1;
					}
				}
				else
				{
					return -1;
				}
			}
		}
		else
		{
			return -1;
		}
	}

	#endregion

}
