/*
 * Serializable holder for a quest's item rewards, kept as ItemRequirement entries.
 */
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
[System.Serializable]
public class QuestReward
{
    public List<ItemRequirement> itemRewards;
}
