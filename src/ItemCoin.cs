using UnityEngine;

/// <summary>
/// Coin pickup: the magnet range credits the money and starts the fly-in, and touching the player
/// hides it.
/// </summary>
public class ItemCoin : MonoBehaviour
{
    public int Money;
    GameObject PlayerObj;
    GameObject DataMgrObj;

    Vector3 Target;
    bool isMove = false;

    float move_speed;
    private void Awake()
    {
        isMove = false;
    }

    /// <summary>
    /// Speed and flight are reset on reuse because Update keeps raising the speed while flying.
    /// </summary>
    private void OnEnable()
    {
        move_speed = 4;
        isMove = false;
    }

    void Start()
    {
        PlayerObj = GameObject.Find("Player");
        DataMgrObj = GameObject.Find("DataMgr");
    }
    
    private void Update()
    {
        if(isMove)
        {
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, PlayerObj.transform.position, move_speed * Time.deltaTime);
            // Speeds up by 0.1 every frame, so the rate depends on frame rate.
            move_speed += 0.1f;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Money is credited when the magnet range is first entered, before the coin reaches the
        // player.
        if(other.gameObject.tag.Equals("playercoin") && !isMove)
        {
            DataMgrObj.GetComponent<DataMgr>().SetDataUserCoin(Money);
            PlayerItemUI.Instance.CoinTxtUpdate();
            isMove = true;
        }

        if(other.gameObject.tag.Equals("player"))
        {
            SoundMgr.Instance.AppPlaySound("coin");
            isMove = false;
            transform.GetChild(0).transform.GetComponent<Animator>().enabled = false;
            gameObject.SetActive(false);
        }
    }
}
