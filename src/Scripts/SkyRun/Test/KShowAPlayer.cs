/*
 * Shows the model of one randomly drawn player under this object, skipping the current KPlayer and
 * any player another instance already shows. Start draws names without replacement until one
 * passes both checks, marks it true in playerState and instantiates its model. OnDisable marks it
 * false so that player can be picked again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class KShowAPlayer : MonoBehaviour
{
    string playerName = string.Empty;

    /// <summary>
    /// Static, so every instance shares it; true means that player's model is currently on show.
    /// </summary>
    public static Dictionary<string, bool> playerState = new Dictionary<string, bool>();

    void Start()
    {
        string[] playerNames = KPlayerManager.Instance.getAllPlayerNames(true);
        for (int i = 0, count = playerNames.Length; i < count; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, playerNames.Length);
            playerName = playerNames[randomIndex];
            // Removes the drawn name. Example: with four names and randomIndex 1, element 0 and
            // then elements 2 and 3 are copied into a three-slot array.
            string[] newPlayerNames = new string[playerNames.Length - 1];
            Array.Copy(playerNames, newPlayerNames, randomIndex);
            Array.Copy(playerNames, randomIndex + 1, newPlayerNames, randomIndex, playerNames.Length - randomIndex - 1);
            playerNames = newPlayerNames;
            if (KPlayer.Instance != null && KPlayer.Instance.playerName == playerName)
            {
                playerName = string.Empty;
            }
            foreach (string key in playerState.Keys)
            {
                if (key == playerName && playerState[key])
                {
                    playerName = string.Empty;
                    break;
                }
            }

            // If every name is rejected, the loop ends and no model is instantiated.
            if (playerName == string.Empty)
            {
                continue;
            }
            else
            {
                if (playerState.ContainsKey(playerName))
                {
                    playerState[playerName] = true;
                }
                else
                {
                    playerState.Add(playerName, true);
                }
            }
            TransformUtils.Instantiate(KPlayerManager.Instance.GetPlayerModel(playerName), transform);
            break;
        }
    }
    void OnDisable()
    {
        if (playerState.ContainsKey(playerName))
        {
            playerState[playerName] = false;
        }
        else
        {
            playerState.Add(playerName, false);
        }
    }
}
