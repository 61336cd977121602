/*
 * A tappable boss that scrolls down with the stage, can stroll toward a target point, and pays out
 * a gem or gold reward on every tap until its random hit count runs out, then runs off sideways
 * and destroys itself. Spawn clones the prefab and places it, and Init must follow to set the gold
 * multiplier, facing and hit count. Each frame, Update moves the boss by whichever of scroll, run
 * or stroll applies. OnMouseDown then turns taps into rewards and flips the boss into running once
 * HP reaches zero.
 */
using UnityEngine;

public class BossJosajang : MonoBehaviour
{
    public Animator Animator;
    public float StageMoveSpeed;

    Vector2 faceDir = Vector2.left;
    bool isWalk;
    bool isRun;
    bool fakeRunDir;
    /// <summary>
    /// Multiplier applied to the rolled gold amount; stays 1 unless Init sets it.
    /// </summary>
    int rewardRate = 1;
    /// <summary>
    /// Counts taps left, not damage: each tap removes exactly one.
    /// </summary>
    int HP;
    /// <summary>
    /// Indexed by the reward roll: 0 (gem) plays "Damage", 1 (gold) plays "Attack".
    /// </summary>
    string[] TriggerName = { "Damage", "Attack" };

    public bool IsWalk
    {
        get { return isWalk; }
        set
        {
            isWalk = value;
            if (isWalk)
            {
                this.Animator.SetBool("IsMove", true);
            }
            else
            {
                this.Animator.SetBool("IsMove", false);
            }
        }
    }

    public bool IsStroll;

    public Vector2 WannaGo
    {
        get;
        set;
    }

    public static BossJosajang Spawn(Vector2 _pos, Transform _parent)
    {
        GameObject jo = Instantiate<GameObject>(App.Instance.FXElements.BossJo.gameObject);
        jo.transform.SetParent(_parent);
        jo.transform.position = _pos;

        return jo.GetComponent<BossJosajang>();
    }

    public void Init(int _rewardRate)
    {
        this.rewardRate = _rewardRate;

        // Faces toward the center: a boss spawned right of x = 0 looks left, otherwise right.
        if (this.transform.position.x > 0)
        {
            this.Animator.SetBool("IsRight", false);
            this.faceDir = Vector2.left;
        }
        else
        {
            this.Animator.SetBool("IsRight", true);
            this.faceDir = Vector2.right;
        }

        // The int overload excludes the upper bound, so the boss takes 1 to 6 taps.
        this.HP = Random.Range(1, 7);
        // About half of the bosses will turn around once during their run.
        this.fakeRunDir = Random.value < 0.5;

        this.Animator.SetBool("IsMove", false);
    }

    public bool IsInBound(Vector2 inputPos)
    {
        Vector2 jo = this.transform.position;
        // Hit area is a circle of radius 0.85 centered 0.11 above the pivot; with the boss at
        // (0,0), a tap at (0,0.9) is 0.79 away and counts.
        jo.y += 0.11f;

        if ((jo - inputPos).magnitude <= 0.85f)
            return true;
        return false;
    }

    void Update()
    {
        if (!IsWalk)
        {
            Vector3 pos = this.transform.position;
            pos.y -= Time.deltaTime * StageMoveSpeed;
            this.transform.position = pos;
        }
        else if (isRun)
        {
            Vector2 pos = this.transform.position;
            pos = pos + faceDir * Time.deltaTime * 4f;
            this.transform.position = pos;

            // fake run
            if (fakeRunDir && Mathf.Abs(pos.x) < Random.value * 2f)
            {
                // The threshold is redrawn each frame in [0,2), so the turn happens somewhere near
                // the center; clearing the flag limits it to one turn.
                fakeRunDir = false;

                if (faceDir.x > 0)
                {
                    this.Animator.SetBool("IsRight", false);
                    this.faceDir = Vector2.left;
                }
                else
                {
                    this.Animator.SetBool("IsRight", true);
                    this.faceDir = Vector2.right;
                }
            }

            // Once more than 10 units from x = 0 the running boss is removed.
            if (Mathf.Abs(pos.x) > 10f)
            {
                this.gameObject.SetActive(false);
                Destroy(this.gameObject);
            }
        }

        if (IsStroll)
        {
            // Lerp with a per-frame factor closes a fixed share of the remaining gap, so the boss
            // slows as it nears WannaGo and stops strolling within 0.3 units.
            Vector2 pos = Vector2.Lerp(this.transform.position, WannaGo, Time.deltaTime * 0.75f);
            this.transform.position = pos;
            if ((WannaGo - pos).magnitude < 0.3f)
            {
                IsStroll = false;
                IsWalk = false;
            }
        }
    }

    void OnMouseDown()
    {
        IsStroll = false;

        // 20% of taps give gems, 80% give gold.
        int rewardType = (Random.value < 0.2) ? 0 : 1;
        this.Animator.SetTrigger(TriggerName[rewardType]);
        App.Instance.BattleDmgFX.PopBattleObj(this.transform.position);

        if (rewardType == 0)
        {
            int gem = UnityEngine.Random.Range(1, 50);
            CommonResources.PopupGemReward.Value += gem;

            var candy = App.Instance.BattleCandy.PopBattleObj(this.transform.position);
            candy.Gem = gem;

            App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_CoinDrop");
        }
        else
        {
            // Rolls 1 to 3999 times rewardRate; e.g. 2000 with rate 3 gives 6000, and the coin
            // then shows the amount AddPopupGold hands back.
            long gold = UnityEngine.Random.Range(1, 4000) * this.rewardRate;
            CommonResources.AddPopupGold( gold, out gold);

            var goldcoin = App.Instance.BattleGoldCoin.PopBattleObj(this.transform.position);
            goldcoin.Gold = gold;

            App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_CoinDrop");
        }

        // At zero HP, IsWalk and isRun together switch Update to the run branch.
        this.HP--;
        if (this.HP <= 0)
        {
            IsWalk = true;
            this.isRun = true;
        }
    }
}
