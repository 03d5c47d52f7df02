/*
 * Logs the description of every challenge in the ChallengeContainer at start, if a container
 * instance exists.
 */
using UnityEngine;

public class TestChallenges : MonoBehaviour {

	void Start () 
	{
        ChallengeContainer container = ChallengeContainer.Instance;
        if(container) {
            foreach (ChallengeAsset challenge in container.Challenges) {
                Debug.Log(Challenges.GetDescription(challenge.GetChallenge(), true));            
            }
        }
	}
	
}
