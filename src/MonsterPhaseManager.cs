/*
 * Models boss phases triggered by HP thresholds. Each phase converts a fraction of max HP into an
 * HP threshold. The manager picks the unused phase whose threshold the current HP has reached,
 * preferring the lowest threshold, and holds it in ActivatePhase. The expected order is
 * IsActivePhase, handle the phase, then UpdateUsedPhase, which retires that phase and every phase
 * with an equal or higher fraction; IsFinishWholePhase reports when none remain.
 */
using System.Collections.Generic;

public class BossBasicPhase
{
    public BossBasicPhase(float hpCondition, float bossMaxHp = 0f)
    {
        IsUsed = false;
        HpCondition = hpCondition;
        // E.g. max 1000 and condition 0.5 give 500; Convert.ToInt64 rounds to the nearest whole
        // value instead of truncating.
        ActivePhaseHpFloat = bossMaxHp * hpCondition;
        this.ActivePhaseHp = System.Convert.ToInt64(bossMaxHp * hpCondition);
    }

    public bool IsUsed
    {
        get;
        set;
    }

    public float HpCondition
    {
        get;
        private set;
    }

    public float ActivePhaseHpFloat
    {
        get;
        private set;
    }

    public long ActivePhaseHp
    {
        get;
        private set;
    }

    private void DebugActivePhaseHp(float bossMaxHp)
    {
    }
}

public class BossSummonsPhase : BossBasicPhase
{
    public BossSummonsPhase(float hpCondition, int summonsMonsterNum, float bossMaxHp) : base(hpCondition, bossMaxHp)
    {
        // Summon count stored for callers; the manager itself never reads it.
        SummonsMonsterNum = summonsMonsterNum;
    }

    public int SummonsMonsterNum
    {
        get;
        private set;
    }
}

public class BossBasicPhaseManager
{
    public BossBasicPhaseManager(params BossBasicPhase[] phase)
    {
        phaseList = new List<BossBasicPhase>(phase.Length);

        for (int i = 0; i < phase.Length; ++i) {
            phaseList.Add(phase[i]);
        }
    }

    public readonly List<BossBasicPhase> phaseList;

    public BossBasicPhase ActivatePhase {
        get;
        set;
    }

    public bool IsActivePhase(Monster boss)
    {
        // While a phase is active, no new one is reported until UpdateUsedPhase clears it.
        if (ActivatePhase != null)
            return false;
        
        BossBasicPhase foundBasicPhase = findActivePhase(boss);
        if (foundBasicPhase != null && !foundBasicPhase.IsUsed)
        {
            this.ActivatePhase = foundBasicPhase;
            return true;
        }

        return false;
    }

    BossBasicPhase findActivePhase(Monster boss)
    {
        BossBasicPhase activePhase = null;
        List<BossBasicPhase> foundPhases = findConditionalPhases(boss);

        if (foundPhases.Count == 0)
            return activePhase;

        if (foundPhases.Count > 1)
        {
            // Sorted ascending, so the lowest threshold wins: thresholds 700 and 400 with HP 350
            // both match, and 400 is chosen.
            foundPhases.Sort(
                           delegate (BossBasicPhase phase, BossBasicPhase basicPhase) {
                if (phase.ActivePhaseHp > basicPhase.ActivePhaseHp)
                    return 1;
                else if (phase.ActivePhaseHp < basicPhase.ActivePhaseHp)
                    return -1;
                else
                    return 0;
            }
            );
        }
        activePhase = foundPhases[0];

        return activePhase;
    }

    public void UpdateUsedPhase()
    {
        var findAllUsedPhases =
            phaseList.FindAll(
                delegate (BossBasicPhase phase) {
            // Requires an active phase; marks every phase with a fraction at or above the active
            // one, so the 700 phase passed over above never fires later.
            return ActivatePhase.HpCondition <= phase.HpCondition;
        }
            );

        foreach (var phase in findAllUsedPhases) {
            phase.IsUsed = true;
        }

        this.ActivatePhase.IsUsed = true;
        this.ActivatePhase = null;
    }

    public bool IsFinishWholePhase()
    {
        var findAllUnusedPhases =
            phaseList.FindAll(
                delegate (BossBasicPhase phase) {
            return !phase.IsUsed;
        }
            );

        // An empty phase list counts as finished.
        return findAllUnusedPhases.Count == 0;
    }

    List<BossBasicPhase> findConditionalPhases(Monster boss)
    {
        long currentBossHp = System.Convert.ToInt64(boss.CurrentHP);

        return phaseList.FindAll(
                delegate (BossBasicPhase currentPhase) {
            // A phase qualifies once HP is at or below its threshold and it is still unused.
            bool isCondition = currentBossHp <= currentPhase.ActivePhaseHp;
            if (currentPhase.IsUsed)
                isCondition = false;
            return isCondition;
        }
            );
    }

    void DebugSortPhase(ref List<BossBasicPhase> foundPhases)
    {
        foreach (var phase in foundPhases) {
        }
    }
}
