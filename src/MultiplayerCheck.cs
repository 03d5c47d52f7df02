/*
 * Fetches the multiplayer server addresses and ports from a web service, retrying after transport
 * errors, and copies them into Config. Each instance's Awake starts the coroutine, but once a
 * reply has supplied all four fields the static flag makes later starts return at once. ReadyForMP
 * lets other code poll that flag.
 */
using UnityEngine;
using System;
using System.Collections;
using ZenvoVan;

public class MultiplayerCheck : MonoBehaviour 
{
    
    public void Awake()
    {
        StartCoroutine(DoCheck());
    }
    
    private static bool s_readyForMP = false;
    public static bool ReadyForMP()
    {
        return s_readyForMP;
    }
    
    private static IEnumerator DoCheck()
    {
        if (s_readyForMP)
        {
            yield break;
        }
        
        // Seconds to wait before the next retry; each failure draws a new value from it.
        int wait = 2;
        
        while (true)
        {
        
        WWWForm wf = new WWWForm();
        
        // The request posts the build version and a game secret as form fields.
        wf.AddField("version", BuildInfo.Version);
        wf.AddField("game_secret", "YOUR_GAME_SECRET");

        string url = "https://the-dead-prod1.game-backend.example/gameapi/multiplayer/config";
        
        WWW w = new WWW(url, wf);
        
        yield return w;

        // on error, wait a random, growing time and retry
        if (w.error != null && w.error != string.Empty )
        {
            // Random.Range on integers excludes the upper bound, so with wait at 2 the delay is 2
            // or 3 seconds, and that draw becomes the lower bound of the next one.
            wait = UnityEngine.Random.Range(wait, 2 * wait);
            yield return new WaitForSeconds(wait);
        }
        else
        {
    		JSONObject response = new JSONObject(w.text);
    		// Any reply without a transport error ends the loop; if the four fields are missing,
    		// ReadyForMP stays false and no retry follows.
    		if(response["data"] != null) {
    			JSONObject data = response.GetField("data");
                if (data.HasField("masterServer") && data.HasField("masterServerPort") && data.HasField("natFacilitator") && data.HasField("natFacilitatorPort"))
                {
                    Config.MasterServerIP     = data["masterServer"].str;
                    // Ports arrive as strings and are parsed with Convert.ToInt32, which throws on
                    // non-numeric text.
                    Config.MasterServerPort   = Convert.ToInt32(data["masterServerPort"].str);
                    Config.NatFaciliatorIP    = data["natFacilitator"].str;
                    Config.NatFaciliatorPort  = Convert.ToInt32(data["natFacilitatorPort"].str);
                    Config.IsMasterServerLive = true;
                    
                    s_readyForMP = true;
                }
    		}
    		yield break;
    	}
    	}
    }
}
