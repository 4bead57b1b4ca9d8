// Host builders shared by GameScene and SurvivalScene: zombie prefabs, the seasonal zombie and the player.
using UnityEngine;

public static class StoryParts
{
    // EnemyMgr.Zombie[]: index = EnemyActTypeNo (0 walker, 1 gunner, 2 suicide bomber, 3 bomb, 4-7 again, 8 walker, 9 auto-bomb)
    public static GameObject[] ZombiePrefabs()
    {
        var z = new GameObject[10];
        // The array index equals the type passed in, so element i has EnemyActTypeNo i.
        for (int i = 0; i < 10; i++) z[i] = Zombie(i);
        return z;
    }

    static GameObject Zombie(int type)
    {
        // Every template starts inactive, tagged "enemy", with a 2D box collider.
        GameObject root = Host.Obj("Zombie" + type, null, "enemy");
        root.SetActive(false);
        root.AddComponent<BoxCollider2D>();
        root.AddComponent<EnemyActType>().EnemyActTypeNo = type;
        Animator ani = Body(root);
        // One second into the "zombiedeath" clip, the body animator fires ZombieDeath.
        ani.AddEvent("zombiedeath", 1f, "ZombieDeath");
        // ZombieAnim sits on the Body child and points back to the root through ParentObj.
        Host.Set(ani.gameObject.AddComponent<ZombieAnim>(), "ParentObj", root);
        Component c;
        // skins stays 0 for bomber types, and Fill then skips SkinBody because a zero length is
        // ignored.
        int skins = 0;
        switch (type)
        {
            // Types 0, 4 and 8 share one walker setup with nine SkinBody entries.
            case 0: case 4: case 8: c = root.AddComponent<EnemyZombie>(); skins = 9; break;
            case 1: case 5:
                c = root.AddComponent<EnemyZombieGun>();
                skins = 8;
                // EnemyGun refers to the zombie's own root.
                Host.Set(c, "EnemyGun", root);
                GameObject fire = Host.Obj("FireObj", root);
                // A trigger with radius 5 around the gunner acts as its firing range.
                fire.AddComponent<CircleCollider2D>().isTrigger = true;
                fire.GetComponent<CircleCollider2D>().radius = 5f;
                EnemyFire ef = fire.AddComponent<EnemyFire>();
                ef.BulletLocation = Host.Obj("BulletLocation", fire).transform;
                // Type 5 uses the large bullet; type 1 uses the normal one.
                ef.bullet = new[] { Bullet(type == 5 ? "zombiebullet_big" : "zombiebullet") };
                // EnemyBullet is the same object as bullet[0].
                ef.EnemyBullet = ef.bullet[0];
                Host.Set(ef, "EnemyObj", fire);
                Host.Set(c, "FireObj", fire);
                break;
            case 2: case 6: c = root.AddComponent<EnemyZombieSuicideBomb>(); break;
            case 3: case 7: c = root.AddComponent<EnemyZombieBomb>(); root.AddComponent<EnemyBomb>(); break;
            // Only type 9 reaches default, since 0 to 8 are all listed above.
            default:
                c = root.AddComponent<EnemyZombieAutoBomb>();
                // The auto-bomb is set to BombCount 3 and BombTimeDistance 2.
                Host.Set(c, "BombCount", 3);
                Host.Set(c, "BombTimeDistance", 2f);
                GameObject bt = Host.Obj("BombTime", root);
                bt.AddComponent<TextMesh>();
                bt.SetActive(false);
                Host.Set(c, "BombTime", bt);
                break;
        }
        Host.Set(c, "Ani_Player", ani);
        // Fill runs after the Set calls, so only fields still empty get placeholders.
        Host.Fill(c, ("SkinBody", skins));
        // The pattern match skips types with no BombEff field, or with one that is not a
        // GameObject.
        if (Host.Get(c, "BombEff") is GameObject eff) eff.SetActive(false);
        return root;
    }

    // 좀비 몸통: 애니메이터가 붙는 자식
    static Animator Body(GameObject root) { return Host.Obj("Body", root).AddComponent<Animator>(); }

    // 좀비 총알 프리팹 (EnemyFire가 풀로 복제)
    static GameObject Bullet(string name)
    {
        GameObject b = Host.Obj(name);
        b.SetActive(false);
        // Each bullet template starts inactive, with a trigger capsule and a Bullet child holding
        // a SpriteRenderer.
        b.AddComponent<CapsuleCollider2D>().isTrigger = true;
        EnemyBulletMove m = b.AddComponent<EnemyBulletMove>();
        m.Bullet = Host.Obj("Bullet", b);
        m.Bullet.AddComponent<SpriteRenderer>();
        return b;
    }

    // EnemyZombieHolloween (story: seasonal zombie; survival: gem zombie); starts inactive
    public static GameObject HolloweenZombie() { return Seasonal<EnemyZombieHolloween, ZombieHolloweenAnim>("EnemyZombieHolloween"); }
    public static GameObject SantaZombie() { return Seasonal<EnemyZombieSanta, ZombieSantaAnim>("EnemyZombieSanta"); }
    public static GameObject RudolphZombie() { return Seasonal<EnemyZombieRudolph, ZombieRudolphAnim>("EnemyZombieRudolph"); }

    /// <summary>
    /// TZ is the zombie script on the root, and TA is the animation-event script on the Body child.
    /// </summary>
    static GameObject Seasonal<TZ, TA>(string name) where TZ : MonoBehaviour where TA : MonoBehaviour
    {
        GameObject root = Host.Obj(name, null, "enemy");
        root.SetActive(false);
        root.AddComponent<BoxCollider2D>();
        Animator ani = Body(root);
        ani.AddEvent("zombiedeath", 1f, "ZombieDeath");
        Host.Set(ani.gameObject.AddComponent<TA>(), "ParentObj", root);
        TZ z = root.AddComponent<TZ>();
        Host.Set(z, "Ani_Player", ani);
        GameObject gem = Host.Obj("Gem", root);
        // The Gem child starts hidden; its animator calls AniEndEvent at 1 s.
        gem.SetActive(false);
        gem.AddComponent<GemAniEvent>();
        gem.AddComponent<Animator>().AddEvent(null, 1f, "AniEndEvent");
        Host.Set(z, "Gem", gem);
        // Fill runs after Ani_Player and Gem are set, so those two are kept.
        Host.Fill(z);
        return root;
    }

    // "Player" (tag player): PlayerMgr, PlayerFire; children "CoinRange" (playercoin magnet) and "Shot" (bullet);
    // the bomb object "Bomb" is a scene root (tag bombrange), inactive
    public static GameObject Player()
    {
        // The player tag is lowercase "player" here, unlike RunnerScene's "Player".
        GameObject p = Host.Obj("Player", null, "player");
        p.AddComponent<BoxCollider2D>();
        p.AddComponent<PlayerMgr>();
        PlayerFire pf = p.AddComponent<PlayerFire>();
        GameObject magnet = Host.Obj("CoinRange", p, "playercoin");
        magnet.AddComponent<CircleCollider2D>().isTrigger = true;
        // The coin magnet is a trigger with radius 2 around the player.
        magnet.GetComponent<CircleCollider2D>().radius = 2f;
        Host.Obj("Shot", p, "bullet").AddComponent<CircleCollider2D>().isTrigger = true;
        // The bomb is a scene root rather than a child of the player, so it keeps its own
        // position.
        GameObject bomb = Host.Obj("Bomb", null, "bombrange");
        bomb.SetActive(false);
        bomb.AddComponent<CircleCollider2D>().isTrigger = true;
        // Three bomb sprites; the animator calls AniEndEvent at 0.5 s.
        Host.Fill(bomb.AddComponent<BombAniEvent>(), ("bombSprite_", 3));
        bomb.AddComponent<Animator>().AddEvent(null, 0.5f, "AniEndEvent");
        Host.Set(pf, "BombObj", bomb);
        return p;
    }
}
