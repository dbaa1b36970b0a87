/*
 * A board widget that holds one sprite; its SetData ignores the given points, and both of its
 * methods do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardWidgetHandler : MonoBehaviour, IHandlerBase, IWidget 
{
	public tk2dSprite sprite;
	
	public void SetData(List<Point> totalPoint)
	{
	}
	
	public void DoDataExchange()
	{
	}
}
