/*
 * Builds and places one multi-cell piece. SetData turns each byte of a cell list into a puzzle
 * point through Coordinate, reuses or creates one BoxWidgetHandler per cell, and destroys any
 * widgets left over. The resulting points list, anchored at points[0], is then used by
 * IsValidPosition, SetValidPosition and SetInitValidPosition. Each of these moves the piece so its
 * anchor lands on a given board point, then checks or writes BoardInfo.index entries, where
 * rootIndex marks a taken cell and -1 a free one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxRootWidgetHandler : MonoBehaviour, IHandlerBase, IWidget 
{
	[HideInInspector]
	public byte[] subBlock = null;
	[HideInInspector]
	public bool usedHint = false; 

	GameObject parant;
	
	[HideInInspector]
	public List<BoxWidgetHandler> boxWidgets = new List<BoxWidgetHandler>();
	[HideInInspector]
	public List<Point> points = new List<Point>();

	[HideInInspector]
	public bool isPermitClick = true; // 클릭 허가. (애니메이션 중 이벤트 방지)
	
	[HideInInspector]
	public int rootIndex = -1;
	
	public void SetData(GameObject _parant, byte[] _subBlock, int _index ,int colorIndex ,bool isShadow = false,bool isInitBox = false)
	{
		points.Clear();
		usedHint = false;
		
		rootIndex = _index;
		subBlock = _subBlock;
		parant = _parant;		
		isPermitClick = true;
		var count = 0; 
		for(int i = 0 ; i < subBlock.Length ; i++)
		{
			var point = Coordinate.IndexToPuzzle(subBlock[i]);
			var position = Coordinate.PuzzleToWorld(point.x,point.y);
			position.z = -2;
			
			points.Add(point);
			
			// The pool grows only when this cell has no widget yet; existing widgets are reused
			// and reset by their own SetData.
			if(boxWidgets.Count - 1 < count)
			{
				var box = Widget.Create<BoxWidgetHandler>();
				boxWidgets.Add(box);
				
			}
			
			// Parenting to parant first puts localPosition in parant's space; reparenting to this
			// root afterwards keeps that world position, because Unity preserves world position
			// when transform.parent is assigned.
			boxWidgets[count].transform.parent = parant.transform;
			boxWidgets[count].transform.localPosition = position;
			boxWidgets[count].transform.localScale = Vector3.one * Coordinate.sizeX;
			boxWidgets[count].name = isShadow ? "shadow" : "box";
			if(isInitBox)
				boxWidgets[count].name = "initbox";
			
			// Only ordinary boxes get the _box tag; this must come before the box's SetData, whose
			// DoDataExchange zeroes the collider of any untagged box.
			boxWidgets[count].tag = isShadow || isInitBox ? string.Empty : "_box";
			
			boxWidgets[count].SetData(colorIndex, isShadow, isInitBox);
			boxWidgets[count].transform.parent = transform;
			
			count++;
		}
		
		// Removes widgets left from a larger earlier piece: a pool of 4 reused for 3 cells
		// destroys boxWidgets[3].
		ClearBox(count);
		SetOutline(false);
		
		if(isInitBox || isShadow)
		{
			SetShadow(false);
		}
		DoDataExchange();
	}
	
	public void DoDataExchange()
	{
	}
	
	/// <summary>
	/// Destroys and removes every widget from index onward, so 0 empties the pool; an index above
	/// Count makes RemoveRange throw.
	/// </summary>
	public void ClearBox(int index = 0)
	{
		for(int i = index ; i < boxWidgets.Count; i++ )
		{
			Destroy(boxWidgets[i].gameObject);
		}
		
		boxWidgets.RemoveRange(index, boxWidgets.Count-index);
	}
	

	/// <summary>
	/// Uses the same move as SetValidPosition, but besides each landed cell it also writes up to
	/// six neighbouring entries. For an even landed column x these are (x±1, y) and (x±1, y-1); for
	/// an odd column they are (x±1, y+1) and (x±1, y); both add (x, y±1). Neighbours not found in
	/// boardInfos are skipped.
	/// </summary>
	public void SetInitValidPosition( List<BoardInfo> boardInfos, Point currentRootPoint, bool isSet)
	{
		int gapX = currentRootPoint.x - points[0].x;
		int gapY = currentRootPoint.y - points[0].y;
		
		for(int i = 0 ; i < points.Count; i++)
		{
			// An odd gapX adds one row shift to cells whose column parity differs from the
			// anchor's. For example, with the anchor at x=0, a cell at x=1, gapX=1 and gapY=0,
			// newGap becomes 1, so (1,y) lands on (2,y+1); a negative odd gapX also counts, since
			// C# gives -1.
			int newGap = gapY;			
			
				if(points[0].x % 2 == 0)
				{
					if(points[i].x % 2 != 0 && gapX % 2 != 0)
					{
						newGap ++;
					}	
				}
			
			
				if(points[0].x % 2 != 0)
				{
					if(points[i].x % 2 == 0 && gapX % 2 != 0)
					{
						newGap --;
					}	
				}

			var gapPoint = new Point(points[i].x + gapX, points[i].y + newGap);

			
			var index = boardInfos.FindIndex(item => item.point == gapPoint );
			
			// Cells that land outside the board are left unwritten.
			if(index >= 0)
			{
				boardInfos[index].index = isSet ? rootIndex : -1;
				
				if(gapPoint.x % 2 == 0)
				{
					var index1 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x-1,gapPoint.y) );			
					if(index1 >= 0 )
					{
						boardInfos[index1].index = isSet ? rootIndex : -1;	
					}
					
					var index2 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x-1,gapPoint.y-1) );			
					if(index2 >= 0 )
					{
						boardInfos[index2].index = isSet ? rootIndex : -1;	
					}
					var index3 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x+1,gapPoint.y) );			
					if(index3 >= 0 )
					{
						boardInfos[index3].index = isSet ? rootIndex : -1;	
					}
					
					var index4 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x+1,gapPoint.y-1) );			
					if(index4 >= 0 )
					{
						boardInfos[index4].index = isSet ? rootIndex : -1;	
					}
					
					var index5 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x,gapPoint.y+1) );			
					if(index5 >= 0 )
					{
						boardInfos[index5].index = isSet ? rootIndex : -1;	
					}
					
					var index6 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x,gapPoint.y-1) );			
					if(index6 >= 0 )
					{
						boardInfos[index6].index = isSet ? rootIndex : -1;	
					}
				}
				else
				{
					var index1 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x-1,gapPoint.y+1) );			
					if(index1 >= 0 )
					{
						boardInfos[index1].index = isSet ? rootIndex : -1;	
					}
					
					var index2 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x-1,gapPoint.y) );			
					if(index2 >= 0 )
					{
						boardInfos[index2].index = isSet ? rootIndex : -1;	
					}
					var index3 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x+1,gapPoint.y+1) );			
					if(index3 >= 0 )
					{
						boardInfos[index3].index = isSet ? rootIndex : -1;	
					}
					
					var index4 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x+1,gapPoint.y) );			
					if(index4 >= 0 )
					{
						boardInfos[index4].index = isSet ? rootIndex : -1;	
					}
					
					var index5 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x,gapPoint.y+1) );			
					if(index5 >= 0 )
					{
						boardInfos[index5].index = isSet ? rootIndex : -1;	
					}
					
					var index6 = boardInfos.FindIndex(item => item.point == new Point(gapPoint.x,gapPoint.y-1) );			
					if(index6 >= 0 )
					{
						boardInfos[index6].index = isSet ? rootIndex : -1;	
					}	
				}	
				//boardinfo에 속해 있다면 detail 정보를 수정한다.
			}
		}
	}

	
	/// <summary>
	/// Writes rootIndex (isSet) or -1 into the entry under each moved cell and skips cells off the
	/// board; occupancy is checked only by IsValidPosition.
	/// </summary>
	public void SetValidPosition( List<BoardInfo> boardInfos, Point currentRootPoint, bool isSet)
	{
		int gapX = currentRootPoint.x - points[0].x;
		int gapY = currentRootPoint.y - points[0].y;
		
		for(int i = 0 ; i < points.Count; i++)
		{
			int newGap = gapY;			
			
				if(points[0].x % 2 == 0)
				{
					if(points[i].x % 2 != 0 && gapX % 2 != 0)
					{
						newGap ++;
					}	
				}
			
			
				if(points[0].x % 2 != 0)
				{
					if(points[i].x % 2 == 0 && gapX % 2 != 0)
					{
						newGap --;
					}	
				}
			
			var gapPoint = new Point(points[i].x + gapX, points[i].y + newGap);

			
			var index = boardInfos.FindIndex(item => item.point == gapPoint );
			
			if(index >= 0)
			{
				boardInfos[index].index = isSet ? rootIndex : -1;
			}
		}
	}
	
	/// <summary>
	/// Returns false at the first moved cell that is off the board or whose entry has index &gt;=
	/// 0, even if this same piece set it. Returns true only when every cell lands on a free entry.
	/// </summary>
	public bool IsValidPosition( List<BoardInfo> boardInfos, Point currentRootPoint)
	{
		int gapX = currentRootPoint.x - points[0].x;
		int gapY = currentRootPoint.y - points[0].y;
		
		for(int i = 0 ; i < points.Count; i++)
		{
			int newGap = gapY;			
			
				if(points[0].x % 2 == 0)
				{
					if(points[i].x % 2 != 0 && gapX % 2 != 0)
					{
						newGap ++;
					}	
				}
			
			
				if(points[0].x % 2 != 0)
				{
					if(points[i].x % 2 == 0 && gapX % 2 != 0)
					{
						newGap --;
					}	
				}
			
			var gapPoint = new Point(points[i].x + gapX, points[i].y + newGap);
			
			var index = boardInfos.FindIndex(item => item.point == gapPoint );		

			if(index < 0)
			{
				return false;
			}
			else if(boardInfos[index].index >= 0)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Toggles each cell's shadow child; SetData hides it for shadow and initial pieces.
	/// </summary>
	public void SetShadow(bool isShow)
	{
		for(int i = 0 ; i < boxWidgets.Count ; i++)
		{
			boxWidgets[i].shadow.SetActive(isShow);
		}
	}
	
	public void SetOutline(bool isShow)
	{
		for(int i = 0 ; i < boxWidgets.Count ; i++)
		{
			boxWidgets[i].outline.SetActive(isShow);
		}
	}
}
