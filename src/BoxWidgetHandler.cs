/*
 * Draws one cell of a piece and animates its clearing. SetData resets the fall state and picks a
 * sprite from BlockName by color index; DoDataExchange then zeroes the collider of untagged boxes
 * and draws a random launch velocity. Once isClear is set, Update rotates the box once and moves
 * it along a path that speeds up.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio;

public class BoxWidgetHandler : MonoBehaviour, IHandlerBase, IWidget 
{
	public static string[] BlockName = { "block_pink", "block_sky", "block_yellow", "block_green", "block_orange", "block_purple", "block_brown", "block_mint", "block_water", "block_violet", "block_gold", "block_red", "block_grey", "block_black" }; 	
	
	public tk2dSprite sprite;
	public BoxCollider collider;
	
	public GameObject shadow;
	public GameObject outline;

	float g = -0.1f;
	Vector3 velocity = Vector3.one;

	float time = 0;
	public bool isClear = false;
    bool rotation;

	void Update()
	{
		if(!isClear) return;
		// The box stops moving once its local y is below -20.
		if(gameObject.transform.localPosition.y < -20) return;

		if(!rotation)
		{
			gameObject.Rotate(Random.Range(0,2) == 0 ? -960 : 960, 2);
			rotation = true;
		}
		
		time += Time.deltaTime;

		// Time adds up across frames, so velocity.y drops faster each frame.
		velocity.y += g * time;
		
        gameObject.transform.localPosition += velocity * time;
	}

	public void SetData(int index, bool isShadow = false, bool isInitBlock=false)
	{
		// Finishes any tween on this transform so it cannot overwrite the reset below.
		HOTween.Complete(gameObject.transform);

		transform.eulerAngles = Vector3.zero;

		time = 0;
		velocity = Vector3.one;
		rotation = false;

		isClear = false;
		
		sprite.spriteName = BlockName[index];
		
		if(isShadow)
		{
			Color color = sprite.color;
			color.a = 0.4f;
			
			sprite.color = color;
		}
		
		if(isInitBlock)
		{
			sprite.spriteName = "block_blank";
		}
		
		DoDataExchange();
	}
	
	public void DoDataExchange()
	{
		if(!gameObject.CompareTag("_box"))
		{
			collider.size = Vector3.zero;
		}

		velocity = new Vector3(Random.Range(-0.4f,0.4f),Random.Range(0.5f,1f),0);
	}
}
