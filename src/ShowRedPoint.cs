/*
 * Sets the red point from CollectionData. For each flagged category it looks for an entry with a
 * false value whose key matches a title in the matching Collections definition, and shows the
 * point on the first hit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 收藏界面
/// 点击查看是否解锁
/// </summary>
public class ShowRedPoint : MonoBehaviour
{
	public GameObject redPointObj;
	public bool cartoon;
	public bool anim;
	public bool card;
	
	// Use this for initialization
	void Start()
	{
        #region 漫画
        if (cartoon)
		{
			foreach (var item in CollectionData.instance.cartoons)
			{
				if(!item.Value)
				{
					foreach (var cartoon in Collections.mTreasureBoxDefinition.cartoons)
					{
						if(cartoon.title == item.Key)
						{
							redPointObj.SetActive(true);
							// Returning here skips the remaining entries and every later category,
							// so nothing hides the point again.
							return;
						}
					}
				}
				// This runs for each entry without a hit, so the point ends hidden unless a return
				// fires. An empty dictionary leaves it unchanged.
				redPointObj.SetActive(false);
			}
			
		}
        #endregion

        #region 动画
        // A category without a hit falls through, so with several flags set, the last non-empty
        // category checked decides.
        if (anim)
        {
            foreach (var item in CollectionData.instance.animations)
            {
                if (!item.Value)
                {
                    foreach (var anim in Collections.mAnimationDefinition.animations)
                    {
                        if (anim.title == item.Key)
                        {
                            redPointObj.SetActive(true);
                            return;
                        }
                    }
                }
                redPointObj.SetActive(false);
            }
        }
        #endregion

        #region 卡片
        if (card)
        {
            foreach (var item in CollectionData.instance.cards)
            {
                if (!item.Value)
                {
                    foreach (var card in Collections.mCardsDefinition.cards)
                    {
                        if (card.title == item.Key)
                        {
                            redPointObj.SetActive(true);
                            return;
                        }
                    }
                }
                redPointObj.SetActive(false);
            }
        }
        #endregion
    }
	
}
