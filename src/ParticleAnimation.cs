/*
 * Spawns prefab sprites as children of this object and floats them upward across the camera's view
 * with HOTween, recycling them in a loop. StartAnimation sizes the bounds from the camera and
 * schedules CheckParticle every 1.8 seconds. Each check restarts one particle that has reached
 * either Y bound, or adds a new one if none has. StopAnimation destroys them all and cancels the
 * schedule.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class ParticleAnimation : MonoBehaviour {

    public Camera cam;
	
	private List<GameObject> particleList = new List<GameObject>();
	private float startY = -10;
	private float endY = 10;
    private float leftX = -10;
    private float rightX = 10;
	
    void OnEnable ()
    {
		StartAnimation();
	}
	
	void OnDisable ()
    {
		StopAnimation();
	}
	
	public void StartAnimation ()
    {
        Vector3 bottomLeftPoint = cam.camera.ScreenToWorldPoint(Vector3.zero);
        Vector3 diff = bottomLeftPoint - cam.gameObject.transform.position;

        // The bottom-left offset gives half the view height, and one unit below it places startY
        // offscreen; endY mirrors it upward. For example, a diff.y of -5 gives startY -6 and endY
        // 6.
        startY = -Mathf.Abs(diff.y) - 1;
        endY = Mathf.Abs(startY);

        leftX = -Mathf.Abs(diff.x);
        rightX = Mathf.Abs(leftX);

        // These ten sit idle at startY, which satisfies the <= startY test in CheckParticle, so
        // they are launched one per call before any new particle is created.
        for (int i = 0; i < 10; i++) {
            CreateParticle();
        }

        InvokeRepeating("CheckParticle", 0, 1.8f);
	}
	
	public void StopAnimation ()
    {
        foreach (GameObject obj in particleList)
        {
            Destroy(obj);
        }
        particleList.Clear();

        CancelInvoke();
	}
	
	private void CheckParticle ()
	{
		//Check active particle
        foreach (GameObject obj in particleList)
        {
			// Only the first particle that matches is restarted, so at most one particle launches
			// per call.
			if (obj.transform.localPosition.y >= endY || obj.transform.localPosition.y <= startY)
            {
                StartTween(obj);
				return;
			}
		}

        //Create a new particle
        CreateParticle();
        StartTween(particleList[particleList.Count - 1]);
	}
	
	private void CreateParticle ()
    {
        GameObject particle = (GameObject)Instantiate(Resources.Load("particle/particleblock"));
		particleList.Add(particle);
        
        particle.transform.parent = this.transform;
		
		//Initial particle
        particle.transform.localPosition = new Vector3(0, startY, 3);                                //Set the start position
		
	}
	
	private void StartTween (GameObject particle)
	{
		//Randomize start data
        float xPos = Random.Range(leftX, rightX);									//Random start X position
        particle.transform.localPosition = new Vector3(xPos, startY, 3);     //Set the start position
		particle.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));	//Random initial angle
        particle.GetComponent<tk2dSprite>().spriteName = string.Format("particle_{0}", Random.Range(1, 5)); //Random sprite
		float particleAlpha = Random.Range(0.3f, 0.7f);
        particle.transform.localScale = Vector3.one * (particleAlpha + 0.3f);                       //Scale
        particle.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, particleAlpha);
		
		//Start tween
        float tweenTime = 30 - particleAlpha * 30;
        HOTween.To(particle.transform, tweenTime, new TweenParms().Prop("localPosition", new Vector3(particle.transform.localPosition.x, endY, particle.transform.localPosition.z)).Ease(EaseType.Linear));
		// The spin is a quarter turn either way divided by alpha, so alpha 0.5 turns 180 degrees
		// over the tween.
		float angle = (Random.Range(0, 2) == 0 ? 90 : -90) * 1 / particleAlpha;
        HOTween.To(particle.transform, tweenTime, new TweenParms().Prop("eulerAngles", new Vector3(0, 0, particle.transform.eulerAngles.z + angle)).Ease(EaseType.Linear));
	}
}
