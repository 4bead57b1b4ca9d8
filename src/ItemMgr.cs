/*
 * Periodically respawns pickups from a fixed pool of item and notice objects paired by index.
 * Start reads the spawn interval and chance from DataMgr and launches an endless coroutine. Each
 * tick picks a random inactive slot, chooses a health or sub-weapon item, sets the sprites and
 * activates both objects. ItemGroup is a scratch list rebuilt each tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemMgr : MonoBehaviour
{    
    [SerializeField] private Sprite[] imgSprite;
    [SerializeField] private Sprite[] imgNotiSprite;
    public ItemHP[] HP;
    public ItemNotice[] HPNotice;
    IEnumerator coroutine;

    float HPItemSpawnTime;
    float HPItemSpawnRate;
    List<int> ItemGroup = new List<int>();

    void Start ()
    {
        HPItemSpawnTime = DataMgr.Instance.item_spawn_time;
        // Scaled to a percentage to compare with the 0–99 roll; for example, a rate of 0.3 becomes
        // 30, so rolls 0 through 30 spawn, which is 31 of 100.
        HPItemSpawnRate = DataMgr.Instance.item_spawn_rate * 100f;

        coroutine = HPItemRespawn(HPItemSpawnTime);
        StartCoroutine(coroutine);
    }

    IEnumerator HPItemRespawn(float respawntime)
    {
        while (true)
        {
            yield return new WaitForSeconds(respawntime);

            int RanNo = Random.Range(0, 100);
            if (RanNo <= HPItemSpawnRate)
            {
                // Only the first four slots are scanned, so HP and HPNotice need at least four
                // entries.
                for (int i = 0; i < 4; i++)
                {
                    if (!HP[i].gameObject.activeSelf)
                        ItemGroup.Add(i);
                }

                if (ItemGroup.Count > 0)
                {
                    ItemHP CurHPItem;
                    ItemNotice CurHPNotice;
                    int CurNum = Random.Range(0, ItemGroup.Count);

                    CurHPItem = HP[ItemGroup[CurNum]];
                    CurHPNotice = HPNotice[ItemGroup[CurNum]];
                    bool isBombItem = false;
                    
                    int ItemCnt = DataUserInfoMgr.Instance.UserSubWeaponCntList[DataUserInfoMgr.Instance.UserSubWeaponId.ToString()];
                    // A bomb item is chosen about half the time, and only while the held count of
                    // the current sub-weapon is below 10; otherwise health spawns.
                    if (Random.Range(0, 100) >= 50 && ItemCnt < 10)
                    {
                        isBombItem = true;
                    }

                    if (!isBombItem)
                    {
                        CurHPItem.itemID = 0;
                        CurHPItem.imgSprite.sprite = imgSprite[0];
                        CurHPNotice.SetSpriteItem(imgNotiSprite[0]);
                    }
                    else
                    {
                        CurHPItem.itemID = DataUserInfoMgr.Instance.UserSubWeaponId;
                        CurHPItem.imgSprite.sprite = imgSprite[DataUserInfoMgr.Instance.UserSubWeaponId];
                        CurHPNotice.SetSpriteItem(imgNotiSprite[DataUserInfoMgr.Instance.UserSubWeaponId]);
                    }

                    CurHPItem.gameObject.SetActive(true);
                    CurHPNotice.gameObject.SetActive(true);

                    if (DataMgr.Instance.GameMode == "play")
                    {
                        int CurRespawnNum = Random.Range(0, EnemyMgr.Instance.RespawnZone.Count);
                        CurHPItem.transform.localPosition = EnemyMgr.Instance.RespawnZone[CurRespawnNum].transform.position;
                    }
                }
                // Cleared outside the count check so the next tick starts from an empty list.
                ItemGroup.Clear();                
            }
        }        
    }
}
