/*
 * Declares, for the partial LobbyPage, a nested record that pairs info data with damage and replay
 * ranks, scores and wave limits, plus the enum of lobby sub-pages.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using NorvonexData;

public  partial class LobbyPage : App.Page
{
    class InfoTableData
    {
        public InfoData Data;
        public int DamageRank;
        public int DamageScore;
        public short DailyLimitWave;
        public int ReplayRank;
        public int ReplayScore;
        public short StageLimitWave;
    }

    public enum SubPage
    {
        None,
        Home,
        CardCollection,
        Codex
    }
}
