/*
 * Orders ranking items by killCount ascending, so sorting with it puts the fewest kills first.
 */
using System.Collections.Generic;

public class KillCountComparer : IComparer<BattleRankingItem>
{
    public int Compare(BattleRankingItem battleRankingItemA, BattleRankingItem battleRankingItemB)
    {
        return battleRankingItemA.killCount.CompareTo(battleRankingItemB.killCount); //从小到大
    }
}
