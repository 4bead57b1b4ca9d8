/*
 * Manages one coin pickup: CoinActive arms and shows the coin with MoneyAmount, CoinAnimStart
 * switches to the coin's own animation and hides this object after 15 seconds, and a once-a-second
 * check hides this object once the coin is inactive.
 */
using UnityEngine;
using System.Collections;

public class CoinMgr : MonoBehaviour {
    public GameObject Coin;
    public int MoneyAmount;
    public static CoinMgr Instance = null;

    private void Awake()
    {
        Instance = this;
    }


    // Use this for initialization
    void Start () {
        StartCoroutine(CoinCycleControl());
    }
	
    public void CoinActive()
    {
        Coin.GetComponent<ItemCoin>().Money = MoneyAmount;//MoneySetting
        Coin.GetComponent<CircleCollider2D>().enabled = true;
        Coin.SetActive(true);// Active Coin
        gameObject.GetComponent<Animator>().enabled = true;
    }

    public void CoinAnimStart()
    {
        gameObject.GetComponent<Animator>().enabled = false;
        Coin.transform.GetChild(0).GetComponent<Animator>().enabled = true;
        Invoke("CoinDel", 15f);
    }

    void CoinDel()
    {
        gameObject.SetActive(false);
    }

    IEnumerator CoinCycleControl()
    {
        if (Coin.activeSelf == false)
        {
            this.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(1f);
        // Each pass starts the next rather than looping; deactivating this object stops the chain,
        // and Start does not run again on reactivation, so it does not restart.
        StartCoroutine(CoinCycleControl());
    }
}
