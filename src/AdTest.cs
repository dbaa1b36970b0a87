/*
 * Creates one persistent AdTest object, then runs a coroutine that waits for the ad manager and
 * its configuration. It builds a shuffled list of triggers from the configured zones and cycles
 * through them at a fixed interval. Each step changes scene, shows and closes a popup, logs a
 * prompt, or requests a "YTIME" ad, until counted play time passes the end time. Perform must be
 * called to create the object, and Unity's Start then launches the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Promotion;

public class AdTest : MonoBehaviour {

	/// <summary>
	/// Counts intervals only, not real time, so popup waits are not included.
	/// </summary>
	private float PLAYTIME = 0;
	/// <summary>
	/// Default limit in seconds; raised later if the trigger list needs longer.
	/// </summary>
	private float ENDTIME = 600;
	/// <summary>
	/// Replaced by the config's first interval plus 5 before it is used.
	/// </summary>
	private float INTERVALTIME = 10;
	private float CLOSEPOPUPTIME = 3;
    private AdConfiguration adConfig;
    private GameObject PopupRoot;
    private List<string> conditions;
    private static AdTest instance = null;

    static public void Perform() {
        if (instance == null) {
            GameObject go = new GameObject();
            go.name = "AdTest";
            instance = go.AddComponent<AdTest>();

            DontDestroyOnLoad(go);
        }
    }
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(coProcessAD());
	}

	
	IEnumerator coProcessAD()
	{
		while(instance == null)
		{
			yield return new WaitForSeconds(0.1f);
		}

		while(Context.BADManager == null)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// Polls until the manager exposes a config; each attempt waits 0.1 s, even the one that
		// succeeds.
		while(adConfig == null)
		{
            adConfig = Context.BADManager.Config;

			yield return new WaitForSeconds(0.1f);
		}

        // For example, intervalSec[0] = 30 gives 35 s between steps.
        INTERVALTIME = adConfig.intervalSec[0];
        INTERVALTIME += 5;

        if (conditions == null) {
            conditions = new List<string>();
            for (int i = 0; i < adConfig.zone.Length; i++) {
                string condition = adConfig.zone[i].GetCondition();
                // Scene and Popup conditions are kept whole because they are used as names; the
                // others are reduced to their keyword, and zones matching none are dropped.
                if (condition.Contains("Scene") || condition.Contains("Popup")) {
                    conditions.Add(condition);
                }else if (condition.Contains("YTIME")) {
                    conditions.Add("YTIME");
                }else if (condition.Contains("resume")) {
                    conditions.Add("resume");
                }
            }
        }

        // For example, 35 s × 20 triggers = 700 > 600, so ENDTIME becomes 735 and every trigger
        // gets a turn.
        float conditionTotalTime = INTERVALTIME * conditions.Count;
        if (ENDTIME < conditionTotalTime) {
            ENDTIME = conditionTotalTime + INTERVALTIME;
        }

        if (PopupRoot == null) {
            PopupRoot = GameObject.FindWithTag("_PopupRoot");
        }

        yield return new WaitForSeconds(10);

        int conditionIndex= 0;
        // Fisher–Yates shuffle; Random.Range's integer max is exclusive, so i + 1 lets an element
        // stay in place.
        for (int i = conditions.Count - 1; i > 0; i--) {
            int j = Random.Range(0, i + 1);
            string swap = conditions[i];
            conditions[i] = conditions[j];
            conditions[j] = swap;
        }
        while (PLAYTIME <= ENDTIME) {
            // Closes every open popup so each step starts from a clean screen.
            for (int i = 0; i < PopupRoot.transform.childCount; i++) {
                if (PopupRoot.transform.GetChild(i).gameObject.activeSelf) {
                    Scene.ClosePopup(PopupRoot.transform.GetChild(i).name);
                }
            }

            // Scene is tested before Popup, so a name containing both is treated as a scene.
            if (conditions[conditionIndex].Contains("Scene")) {
                Scene.ChangeTo(conditions[conditionIndex]);
                
            }else if (conditions[conditionIndex].Contains("Popup")) {
                Scene.ShowPopup(conditions[conditionIndex]);
                // This wait adds to the interval but is not counted in PLAYTIME.
                yield return new WaitForSeconds(CLOSEPOPUPTIME);
                   Scene.ClosePopup(conditions[conditionIndex]);
            }else if (conditions[conditionIndex].Contains("resume")) {
                Debug.Log(">>>>>Press HOME KEY<<<<<");
            }else if(conditions[conditionIndex].Contains("YTIME")){
                Context.BADManager.ShowAd("YTIME");
            }
            conditionIndex++;
            if (conditionIndex >= conditions.Count) {
                conditionIndex = 0;
            }

			// The loop includes ENDTIME itself; with 15 s steps and 600, it runs at 0, 15 … 600,
			// which is 41 steps.
			PLAYTIME += INTERVALTIME;
			yield return new WaitForSeconds(INTERVALTIME);
		}

		Debug.Log(">>>>>END AD TEST<<<<<");
	}
}
