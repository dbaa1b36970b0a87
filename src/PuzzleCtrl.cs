/*
 * Runs one block-fitting puzzle: it builds the board cells, obstacle cells and block pieces for a
 * level, then lets the player drag pieces from a lower tray onto the board. LoadLevel fills the
 * board from the first blockcount pieces of the level, then lays every piece out in the tray,
 * reusing pooled widgets and destroying any surplus. Touch handlers registered with InputManager
 * pick a piece up, carry it under the finger with a grid-snapped shadow, and on release either
 * snap it into the board or tween it back to its tray slot. Board occupancy lives in boardInfos,
 * where an index below zero marks an empty cell; every cell being filled counts as a clear. Four
 * piece lists share one index per piece: play, shadow, tray copy and, for the first blockcount
 * pieces only, hint.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Holoville.HOTween;

public class PuzzleCtrl : MonoBehaviour
{																					// タッチの検出

	/// <summary>
	/// Raised after every release of a held piece, with the running move count.
	/// </summary>
	public System.Action<int> onMouseCount;											// UI表示
	/// <summary>
	/// Raised once a release leaves no empty board cell, with the elapsed play time and the move
	/// count.
	/// </summary>
	public System.Action<float,int> onPuzzleClear;									// ゲームクリア時に描画完了を知らせるイベント

	public Camera viewCamera;                                                       // タッチを検出するカメラ 

	public GameObject boardBg;														// 四角盤面の座標管理用

	public GameObject clickObject;													// ゲーム盤面で使われる座標位置

	public GameObject initPoint;													// 下画面で使われる座標用

	/// <summary>
	/// When true, the tray grid cells are drawn and the tray pieces are not recentred.
	/// </summary>
	public bool isEdit;																// エディタで動作するならtrue、通常はfalse

	BoxWidgetHandler currentBox;													// 現在押されているブロック
	BoxRootWidgetHandler currentRoot;												// 現在押されている一つブロック組（回転軸付き）
	/// <summary>
	/// Shadow piece at the same list index as currentRoot; it marks the grid spot the held piece
	/// would snap to.
	/// </summary>
	BoxRootWidgetHandler currentShadowRoot;

	/// <summary>
	/// Pooled board-cell widgets; entries past the current level's cell count are destroyed by
	/// ClearBoardWidget.
	/// </summary>
	List<BoardWidgetHandler> boardWidgets = new List<BoardWidgetHandler>();			// マス目プレハブの複製品
	List<BoardWidgetHandler> initBoardWidgets = new List<BoardWidgetHandler>();		// マス目プレハブの複製品
	List<HinderWidgetHandler> hinderWidgets = new List<HinderWidgetHandler>();		// 障害マス目プレハブの複製品
	List<BoxRootWidgetHandler> boxRootWidgets = new List<BoxRootWidgetHandler>();	// ブロックプレハブの複製品
	List<BoxRootWidgetHandler> boxHintRootWidgets = new List<BoxRootWidgetHandler>();// ブロックプレハブの複製品(ヒント表示用)
	List<BoxRootWidgetHandler> boxShadowRootWidgets = new List<BoxRootWidgetHandler>();// ブロックプレハブの複製品
	/// <summary>
	/// Tray copies of each piece; their positions are where a returned piece is tweened back to.
	/// </summary>
	List<BoxRootWidgetHandler> boxInitRootWidgets = new List<BoxRootWidgetHandler>();// ブロックプレハブの複製品

	/// <summary>
	/// One entry per board cell; index -1 means empty, and IsCleared and UseHint read that value.
	/// </summary>
	List<BoardInfo> boardInfos = new List<BoardInfo>();								// ブロックがマス目に置かれているか管理
	/// <summary>
	/// One entry per tray cell, width times height, used by PixBlockPosition to find free tray
	/// space.
	/// </summary>
	List<BoardInfo> initInfos = new List<BoardInfo>();								// ブロックがマス目に置かれているか管理
	Data.Level currentlevel;														// 現在のレベル情報
	int moveCount; // ユーザーが動かした総回数
	float playTime; // 経過時間
	/// <summary>
	/// 更新します.
	/// </summary>
	void Update()
	{
		// Advances on every frame the component is enabled, whether or not a piece is held;
		// LoadLevel resets it.
		playTime += Time.deltaTime;
	}
	// ゲーム中操作不可能な時にtrue、可能な時にfalseをセットする.
	bool isBlockedGame;
	/// <summary>
	/// 有効時イベント.
	/// </summary>
	void OnEnable(){
		// Paired with the removals in OnDisable so a disabled controller no longer reacts to
		// touches.
		InputManager.onMouseDown += OnMouseDown;		// FingerEvent登録
		InputManager.onMouseDrag += OnMouseDrag;		// FingerEvent登録
		InputManager.onMouseUp += OnMouseUp;			// FingerEvent登録
	}
	/// <summary>
	/// 無効時イベント.
	/// </summary>
	void OnDisable()
	{
		InputManager.onMouseDown -= OnMouseDown;		// FingerEvent登録解除
		InputManager.onMouseDrag -= OnMouseDrag;		// FingerEvent登録解除
		InputManager.onMouseUp -= OnMouseUp;			// FingerEvent登録解除
	}

	// 盤面のレベル情報と下画面ブロック状態を管理
	public void LoadLevel(Data.Level _level,bool isClearPosition = false)
	{
		// A clear-position start shows the solved board and blocks every touch handler until
		// UseReply lifts the block.
		if (isClearPosition)
		{ // 最初からクリア状態で始まる時、操作禁止する.
			isBlockedGame = true;
		}
		else
		{ // 通常のゲーム開始の場合、操作可能にする.
			isBlockedGame = false;
		}
		moveCount = 0;
		playTime = 0f;

		currentlevel = _level;

		// Order matters: GeneratePosition measures the board and obstacle widgets, GenerateBlock
		// needs boardInfos for clear-position starts, and GeneratePixBlock needs initInfos from
		// GenerateInitBoard.
		GenerateBoard();											// 四角盤面のマスを表示
		GenerateHinder();											// 障害マスを表示
		GeneratePosition();											// 盤面の表示位置を移動	
		GenerateBlock(isClearPosition);								// ブロックを表示
		GenerateInitBoard();										// 下画面のマスを表示
		GeneratePixBlock(isClearPosition);							// ブロックを下画面に表示
	}

	// マスのオブジェクトを生成
	void GenerateBoard()
	{
		boardInfos.Clear();
		int index = 0;
		// Only the first blockcount pieces define board cells; the union of their cells is the
		// board, so pieces past that count are never part of it.
		for (int block = 0; block < currentlevel.blockcount; block++)
		{
			for (int i = 0; i < currentlevel.level[block].Length; i++)
			{	// レベルに記載されている場所にマスを生成
				var point = Coordinate.IndexToPuzzle(currentlevel.level[block][i]);
				var pos = Coordinate.PuzzleToWorld(point.x, point.y);
				pos.z = 0;

				var boardinfo = new BoardInfo();
				boardinfo.point = new Point(point);
				boardinfo.index = -1;
				boardInfos.Add(boardinfo);

				// Pool pattern: a widget is created only when the list is shorter than the running
				// index, otherwise an existing one is reused and repositioned.
				if (boardWidgets.Count - 1 < index)
				{	// マスのオブジェクトを足りない場合、追加
					var board = Widget.Create<BoardWidgetHandler>();
					boardWidgets.Add(board);
				}
				boardWidgets[index].transform.parent = boardBg.transform;
				boardWidgets[index].transform.localPosition = pos;
				boardWidgets[index].transform.localScale = Vector3.one * Coordinate.sizeX;
				boardWidgets[index].name = "board";
				index++;
			}
		}
		// Destroys pooled cells beyond this level's count; e.g. 20 cells from the last level and
		// 12 now removes entries 12 to 19.
		ClearBoardWidget(index);
	}
	// 下画面のマスのオブジェクトを作成
	void GenerateInitBoard()
	{
		initInfos.Clear();
		int index = 0;
		for (int x = 0; x < InitCoordinate.width; x++)
			for (int y = 0; y < InitCoordinate.height; y++)
			{
				// 下画面のマス情報を記録
				BoardInfo boardinfo = new BoardInfo();
				boardinfo.point = new Point(x, y);
				boardinfo.index = -1;
				initInfos.Add(boardinfo);
				// Tray cell widgets are only drawn in edit mode; otherwise index stays 0 and the
				// call below destroys every pooled tray cell.
				if (isEdit)
				{
					Vector3 pos = InitCoordinate.PuzzleToWorld(x, y);
					pos.z = -1;
					if (initBoardWidgets.Count - 1 < index)
					{
						var board = Widget.Create<BoardWidgetHandler>();
						initBoardWidgets.Add(board);
					}
					initBoardWidgets[index].transform.parent = initPoint.transform;
					initBoardWidgets[index].transform.localPosition = pos;
					initBoardWidgets[index].transform.localScale = Vector3.one * InitCoordinate.sizeX;
					initBoardWidgets[index].name = "board";
					index++;
				}
			}
		ClearInitBoardWidget(index);
	}
	// 障害マス生成
	void GenerateHinder()
	{
		int index = 0;
		// A level with no obstacle array still reaches ClearHinderWidget(0), which removes all
		// pooled obstacles.
		if (currentlevel.hinder != null)
			for (int i = 0; i < currentlevel.hinder.Length; i++)
			{	// 画面上障害物を表示
				var point = Coordinate.IndexToPuzzle(currentlevel.hinder[i]);
				var pos = Coordinate.PuzzleToWorld(point.x, point.y);
				pos.z = 0;

				if (hinderWidgets.Count - 1 < index)
				{	// オブジェクトを足りない場合、追加
					var board = Widget.Create<HinderWidgetHandler>();
					hinderWidgets.Add(board);
				}
				hinderWidgets[index].transform.parent = boardBg.transform;
				hinderWidgets[index].transform.localPosition = pos;
				hinderWidgets[index].transform.localScale = Vector3.one * Coordinate.sizeX;
				hinderWidgets[index].name = "hinder";
				index++;
			}
		ClearHinderWidget(index);
	}

	// 盤面の表示位置を移動
	void GeneratePosition()
	{
		// The sentinels assume all cells lie within ±9999.
		float min = 9999;
		float max = -9999;
		for (int i = 0; i < boardWidgets.Count; i++)
		{
			if (boardWidgets[i].transform.position.y < min) // マスの最小値
				min = boardWidgets[i].transform.position.y;
			if (boardWidgets[i].transform.position.y > max)	// マスの最大値
				max = boardWidgets[i].transform.position.y;
		}
		for (int i = 0; i < hinderWidgets.Count; i++)
		{
			if (hinderWidgets[i].transform.position.y < min) // マスの最小値
				min = hinderWidgets[i].transform.position.y;
			if (hinderWidgets[i].transform.position.y > max)	// マスの最大値
				max = hinderWidgets[i].transform.position.y;
		}
		var pos = transform.position;
		// Sum of both offsets, halved, is the midpoint of the lowest and highest cell relative to
		// this transform; e.g. min 1, max 5, y 0 gives 3, so the board moves down 3 and its
		// midpoint sits at this object's height.
		var height = (max - pos.y) + (min - pos.y); // マスと障害マスの上限と下限の差分を推定
		height /= 2;										// 盤面中心をカメラ真ん中位置に移動
		transform.localPosition -= new Vector3(0, height, 0);	
	}

	// ブロックを生成
	void GenerateBlock(bool isClearPosition)
	{
		List<int> indexList = new List<int>();
		for (int i = 0; i < currentlevel.level.Length; i++)
			indexList.Add(i);

		List<int> indexTable = new List<int>();
		// Seeded with the level number, so the same level yields the same shuffled order on every
		// load.
		System.Random randomNum = new System.Random(currentlevel.num);
		while (indexList.Count > 0)
		{
			// Draws one remaining index at random and removes it, so indexTable ends as a
			// permutation; e.g. 3 pieces gives some order of 0, 1, 2.
			int randomCount = randomNum.Next(0, indexList.Count);
			indexTable.Add(indexList[randomCount]);
			indexList.RemoveAt(randomCount);
		}

		for (int i = 0; i < currentlevel.level.Length; i++)
		{
			// Each piece is first placed at its solution position, taken from the first cell
			// listed for it.
			var point = Coordinate.IndexToPuzzle(currentlevel.level[i][0]);
			var pos = Coordinate.PuzzleToWorld(point.x, point.y);
			pos.z = -2;

			// Play, shadow and tray lists grow together, so they keep the same length and share
			// index i for one piece.
			if (boxRootWidgets.Count - 1 < i)
			{	// ブロックを足りない場合
				var boxroot = Widget.Create<BoxRootWidgetHandler>();
				boxRootWidgets.Add(boxroot);

				var shadowroot = Widget.Create<BoxRootWidgetHandler>();
				boxShadowRootWidgets.Add(shadowroot);

				var initroot = Widget.Create<BoxRootWidgetHandler>();
				boxInitRootWidgets.Add(initroot);
			}
			boxRootWidgets[i].transform.parent = transform;
			boxRootWidgets[i].transform.localPosition = pos;
			boxRootWidgets[i].name = "boxRoot" + i;
			boxRootWidgets[i].transform.localScale = Vector3.one;
			boxRootWidgets[i].SetData(gameObject, currentlevel.level[i], i, indexTable[i],false,false);
			
			if (isClearPosition && i < currentlevel.blockcount)
			{ // ブロックが最初からあるクリア状態で始まる時、配置する.
				// On a clear-position start the board pieces are marked into boardInfos at their
				// solution spot and stay full size.
				boxRootWidgets[i].SetValidPosition(boardInfos, point, true);
			}
			else
			{
				// Other pieces shrink to tray size; e.g. a tray cell size of 0.5 against a board
				// cell size of 1 gives scale 0.5.
				boxRootWidgets[i].transform.localScale = Vector3.one * (InitCoordinate.sizeX / Coordinate.sizeX);
			}
			boxShadowRootWidgets[i].transform.parent = transform;
			boxShadowRootWidgets[i].transform.localPosition = pos;
			boxShadowRootWidgets[i].name = "boxShadowRoot" + i;
			boxShadowRootWidgets[i].transform.localScale = Vector3.one;
			boxShadowRootWidgets[i].SetData(gameObject, currentlevel.level[i], i, indexTable[i], true,false);
			if (!isClearPosition || i >= currentlevel.blockcount)
			{
				boxShadowRootWidgets[i].transform.localScale = Vector3.one * (InitCoordinate.sizeX / Coordinate.sizeX);
			}

			boxInitRootWidgets[i].transform.parent = transform;
			pos.z = -3;
			boxInitRootWidgets[i].transform.localPosition = pos;
			boxInitRootWidgets[i].name = "boxInitRoot" + i;
			boxInitRootWidgets[i].transform.localScale = Vector3.one;
			boxInitRootWidgets[i].SetData(gameObject, currentlevel.level[i], i, indexTable[i], false,true);
			boxInitRootWidgets[i].transform.localScale = Vector3.one * (InitCoordinate.sizeX / Coordinate.sizeX);

			// Hint pieces exist only for pieces that make up the board, and start hidden.
			if (i < currentlevel.blockcount)
			{ // ブロック回答表示分を生成(ゲームに表示されている最初のブロック分を生成)
				if (boxHintRootWidgets.Count - 1 < i)
				{	// ブロックを足りない場合
					var boxroot = Widget.Create<BoxRootWidgetHandler>();
					boxHintRootWidgets.Add(boxroot);
				}
				pos.z = -1;
				boxHintRootWidgets[i].transform.parent = transform;
				boxHintRootWidgets[i].transform.localPosition = pos;
				boxHintRootWidgets[i].name = "boxHintRoot" + i;
				boxHintRootWidgets[i].transform.localScale = Vector3.one;
				boxHintRootWidgets[i].SetData(gameObject, currentlevel.level[i], i, indexTable[i], true,false);
				boxHintRootWidgets[i].gameObject.SetActive(false);		// 非表示に設定
				if (boxHintRootWidgets[i].gameObject.GetComponent<HintAnimation>() == null)
					boxHintRootWidgets[i].gameObject.AddComponent<HintAnimation>();

			}
		}
		// Trims every pool to this level's piece counts, destroying leftover pieces from a larger
		// level.
		ClearBoxRootWidget(currentlevel.level.Length);
		ClearBoxHintRootWidget(currentlevel.blockcount);
		ClearBoxShadowRootWidget(currentlevel.level.Length);
		ClearBoxInitRootWidget(currentlevel.level.Length);

		

	}

	// ブロックを下画面に配置
	void GeneratePixBlock(bool isClearPosition=false)
	{
		for (int i = 0; i < currentlevel.index.Length; i++)
		{
			var index = currentlevel.index[i];
			// Pieces are laid out in the order listed in the level's index array, each taking the
			// first tray spot where it fits.
			var point = PixBlockPosition(boxInitRootWidgets[index]);
			// -100 is the no-room marker from PixBlockPosition; such a piece keeps the position
			// GenerateBlock gave it.
			if (point.x != -100)
			{
				// 下画面にブロックを置く
				boxInitRootWidgets[index].SetInitValidPosition(initInfos, point, true);
				var pos = InitCoordinate.PuzzleToWorld(point.x, point.y);
				pos.z = -2;
				// 初期状態から開始の場合、盤面上にも表示
				if (!isClearPosition || index >= currentlevel.blockcount)
				{
					boxRootWidgets[index].transform.parent = initPoint.transform;
					boxRootWidgets[index].transform.localPosition = pos;
					boxShadowRootWidgets[index].transform.parent = initPoint.transform;
					boxShadowRootWidgets[index].transform.localPosition = pos;
				}
				// 下画面のブロック設置
				boxInitRootWidgets[index].transform.parent = initPoint.transform;
				boxInitRootWidgets[index].transform.localPosition = pos;
			}
		}
		if (!isEdit)
		{
			// ブロック置いた後、高さを直す
			float min = 9999;
			float max = -9999;
			float minY = 9999;
			float maxY = -9999;
			// Collects the world-space bounds of every tray piece cell so the whole tray layout
			// can be centred under initPoint.
			for (int i = 0; i < boxInitRootWidgets.Count; i++)
			{
				for (int j = 0; j < boxInitRootWidgets[i].boxWidgets.Count; j++)
				{
					if (boxInitRootWidgets[i].boxWidgets[j].transform.position.x < min) // マスの最小値(X)
						min = boxInitRootWidgets[i].boxWidgets[j].transform.position.x;
					if (boxInitRootWidgets[i].boxWidgets[j].transform.position.x > max)	// マスの最大値(X)
						max = boxInitRootWidgets[i].boxWidgets[j].transform.position.x;

					if (boxInitRootWidgets[i].boxWidgets[j].transform.position.y < minY) // マスの最小値(Y)
						minY = boxInitRootWidgets[i].boxWidgets[j].transform.position.y;
					if (boxInitRootWidgets[i].boxWidgets[j].transform.position.y > maxY)	// マスの最大値(Y)
						maxY = boxInitRootWidgets[i].boxWidgets[j].transform.position.y;
				}
			}
			var pos = initPoint.transform.position;
			// Same midpoint arithmetic as GeneratePosition, on both axes: the bounds centre minus
			// initPoint's position is the offset to remove.
			var width = (max - pos.x) + (min - pos.x);// 画面中心から最小～最大値までの差分を推定
			width /= 2;									// 画面中心に設定
			var height = (maxY - pos.y) + (minY - pos.y);// 画面中心から最小～最大値までの差分を推定
			height /= 2;																	// 画面中心に設定
			for (int i = 0; i < boxInitRootWidgets.Count; i++)
			{
				var localPos = new Vector3(boxInitRootWidgets[i].transform.localPosition.x - width, boxInitRootWidgets[i].transform.localPosition.y - height, boxInitRootWidgets[i].transform.localPosition.z);
				// 初期状態から開始の場合、盤面上にも表示
				if (!isClearPosition || i >= currentlevel.blockcount)
				{
					// localPosition is set while the piece is still a child of initPoint, then it
					// is reparented; the parent setter keeps world position, so the shifted spot
					// survives the move to this transform.
					boxRootWidgets[i].transform.localPosition = localPos;
					boxRootWidgets[i].transform.parent = transform;
					boxShadowRootWidgets[i].transform.localPosition = localPos;
					boxShadowRootWidgets[i].transform.parent = transform;
				}
				boxInitRootWidgets[i].transform.localPosition = localPos;
				boxInitRootWidgets[i].transform.parent = transform;
			}
		}
		else
		{
			// ブロック置いた後、高さを直す
			for (int i = 0; i < boxInitRootWidgets.Count; i++)
			{
				// Edit mode skips recentring and only reparents, keeping each piece's world
				// position.
				boxRootWidgets[i].transform.parent = transform;
				boxShadowRootWidgets[i].transform.parent = transform;
				boxInitRootWidgets[i].transform.parent = transform;
			}
		}
	}

	// ブロックが下画面のどこに置けば良いか返す
	Point PixBlockPosition(BoxRootWidgetHandler widget)
	{
		// Scans row by row, y outer and x inner, so the lowest row with room is filled first;
		// relies on initInfos being filled.
		for (int y = 0; y < InitCoordinate.height; y++)
			for (int x = 0; x < InitCoordinate.width; x++)
			{
				// 置けるかどうかマスに問い合わせること
				if (widget.IsValidPosition(initInfos, new Point(x, y)))
					return new Point(x, y);// 最初に置けるマスを返す
			}
		return new Point(-100, -100);
	}

	// 不要な盤面を削除
	void ClearBoardWidget(int index = 0)
	{
		// Destroys the GameObjects and drops the list entries from index onward; index 0 empties
		// the pool.
		for (int i = index; i < boardWidgets.Count; i++)
			Object.Destroy(boardWidgets[i].gameObject);

		boardWidgets.RemoveRange(index, boardWidgets.Count - index);
	}
	void ClearInitBoardWidget(int index = 0)
	{
		for (int i = index; i < initBoardWidgets.Count; i++)
			Object.Destroy(initBoardWidgets[i].gameObject);

		initBoardWidgets.RemoveRange(index, initBoardWidgets.Count - index);
	}
	void ClearHinderWidget(int index = 0)
	{
		for (int i = index; i < hinderWidgets.Count; i++)
			Object.Destroy(hinderWidgets[i].gameObject);

		hinderWidgets.RemoveRange(index, hinderWidgets.Count - index);
	}
	void ClearBoxRootWidget(int index = 0)
	{
		for (int i = index; i < boxRootWidgets.Count; i++)
			Object.Destroy(boxRootWidgets[i].gameObject);

		boxRootWidgets.RemoveRange(index, boxRootWidgets.Count - index);
	}
	void ClearBoxHintRootWidget(int index = 0)
	{
		for (int i = index; i < boxHintRootWidgets.Count; i++)
			Object.Destroy(boxHintRootWidgets[i].gameObject);

		boxHintRootWidgets.RemoveRange(index, boxHintRootWidgets.Count - index);
	}
	void ClearBoxShadowRootWidget(int index = 0)
	{
		for (int i = index; i < boxShadowRootWidgets.Count; i++)
			Object.Destroy(boxShadowRootWidgets[i].gameObject);
		boxShadowRootWidgets.RemoveRange(index, boxShadowRootWidgets.Count - index);
	}
	void ClearBoxInitRootWidget(int index = 0)
	{
		for (int i = index; i < boxInitRootWidgets.Count; i++)
			Object.Destroy(boxInitRootWidgets[i].gameObject);
		boxInitRootWidgets.RemoveRange(index, boxInitRootWidgets.Count - index);
	}

	// 指がタッチ開始時
	void OnMouseDown(Vector3 mousePosition)
	{
		if (null == viewCamera || !viewCamera.enabled) return;							// カメラを持っているか、カメラが無効ならば処理しない

		// アニメーション中は操作不可能にする.
		if (Scene.IsCurtain())
		{
			return;
		}
		if (Scene.IsBlocked)
			return;

		if (isBlockedGame)
			return;

		// A piece still held from an earlier touch is released first, which counts as a move.
		if( currentRoot != null)
		{	// 保持しているブロックが存在する場合
			OnMouseUp(mousePosition);// 保持しているブロックを開放する.
		}
		Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);		// カメラから画面タッチ地点を通る線を聞く
		// Casts up to 100 units and collects every hit, not just the nearest one.
		RaycastHit[] hits = Physics.RaycastAll(ray, 100);				// ↑の線上に伸びるオブジェクトを列挙する
		float dist = 99999;												// カメラからオブジェクトまでの距離
		currentBox = null;

		foreach (RaycastHit hit in hits)								// 線上に乗ったオブジェクトを列挙した物
		{
			if (hit.collider.gameObject.CompareTag("_box"))				// タグでブロック管理しているパーツだけ選ぶ
			{	// 触れた点とオブジェクトの距離を取って一番近いブロックを選ぶ
				// Chooses the part whose origin is nearest the touched point, not the part nearest
				// the camera.
				var distance = (hit.point - hit.transform.position).magnitude;
				if(dist > distance){
					currentBox = hit.collider.gameObject.GetComponent<BoxWidgetHandler>();	// 現在のブロックを記憶
					dist = distance;	// 一番近い距離を更新
				}
			}
		}

		if (currentBox == null) return;														// 指がブロックに触れていなければ抜ける

		for (int i = 0; i < boxRootWidgets.Count; i++)  
		{  
			// Only play pieces are searched; a hit on a part whose parent is not in boxRootWidgets
			// leaves currentRoot unset, and nothing is taken.
			if (boxRootWidgets[i] == currentBox.transform.parent.GetComponent<BoxRootWidgetHandler>())		// 指が触れたブロックの親にrootコンポーネントを持つブロックを見つけて
			{
				currentRoot = boxRootWidgets[i];															// そのブロックを現在のブロックに記憶する
				currentShadowRoot = boxShadowRootWidgets[i];
			}
		}
		// クリック不可のブロックは掴めないようにする
		if (currentRoot == null || currentRoot.isPermitClick == false) {
			currentRoot = null;
			currentShadowRoot = null;
			return;
		}
		// Only a play piece whose grid row is not negative is taken off the board; a piece picked
		// from the tray has no occupancy to clear.
		Vector3 boardPosition = transform.InverseTransformPoint(currentRoot.transform.position); 			// 盤面での現在位置を計算

		Point pos = Coordinate.WorldToPuzzle(boardPosition);												// 表示位置から座標情報に変換
		if (pos.y >= 0)
			currentRoot.SetValidPosition(boardInfos, pos, false);											// 表示位置をリセットする

		currentRoot.SetOutline(true);																		// ブロックのOutlineを点灯
		currentRoot.SetShadow(true);																		// 影表示

		Vector3 p = viewCamera.ScreenToWorldPoint(mousePosition);
		p.z = 0;
		clickObject.transform.position = p;
		// Parenting to clickObject lets OnMouseDrag move the piece by moving clickObject alone.
		currentRoot.transform.parent = clickObject.transform;

		p.z = -9;																							// 2D依存度低減
		clickObject.transform.position = p;												
		currentRoot.transform.localScale = Vector3.one;
		// Shifts the piece so its render bounds centre lines up with the finger on x and z.
		var size = Scene.GetRenderBound(currentRoot.gameObject).center - p;									// ブロックを指で掴んでいる感覚になるように微調整
		// The y offset puts the bottom of the piece one unit above the finger; e.g. bounds min y 2
		// and finger y 0 gives 3, and subtracting it moves the bottom to y 1.
		size.y = Scene.GetRenderBound(currentRoot.gameObject).min.y - p.y - 1;
		currentRoot.transform.localPosition -= size;

		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_blockup", Director.Instance.volumeRate, 1f, false);

	}

	// 指がドラッグし始めた時
	void OnMouseDrag(Vector3 mousePosition)
	{
		if (null == viewCamera || !viewCamera.enabled) return;

		// アニメーション中は操作不可能にする.
		if (Scene.IsCurtain())
			return;
		if (currentRoot == null) return;
		if (Scene.IsBlocked)
			return;

		if (isBlockedGame)
			return;

		Vector3 p = viewCamera.ScreenToWorldPoint(mousePosition);
		p.z = -9;																								// 2D依存に対して適した閾値まで算出していく
		clickObject.transform.position = p;

		Vector3 boardPosition = transform.InverseTransformPoint(currentRoot.transform.position);				// 掴んでいるブロック位置を算出
		Point pos = Coordinate.WorldToPuzzle(boardPosition);													// 算出されたブロックを座標情報に変換
		// The shadow is hidden wherever the held piece cannot be placed, and shown snapped to the
		// grid wherever it can.
		if (!currentRoot.IsValidPosition(boardInfos, pos))
		{																										// 座標が内部の範囲外ならば表示を消す
			currentShadowRoot.gameObject.SetActive(false);
		}
		else
		{																										// 範囲内ならば座標位置に影を移動させる
			currentShadowRoot.gameObject.SetActive(true);
			Vector3 boardPositionNew = transform.InverseTransformPoint(currentRoot.transform.position); 		// 格子状のブロック位置
			Point posNew = Coordinate.WorldToPuzzle(boardPositionNew);											// ブロック情報を座標データに変換
			var shadowpos = Coordinate.PuzzleToWorld(posNew);													// 座標データを格子状位置に再変換
			shadowpos.z = -2;
			currentShadowRoot.transform.localPosition = shadowpos;												// 影を格子状位置に移動
			currentShadowRoot.transform.localScale = Vector3.one;
		}
	}

	// 指が離れた時
	void OnMouseUp(Vector3 mousePosition)
	{
		if (null == viewCamera || !viewCamera.enabled) return;

		// アニメーション中は操作不可能にする.
		if (Scene.IsCurtain())
			return;
		if (currentRoot == null) return;
		if (Scene.IsBlocked)
			return;

		if (isBlockedGame)
			return;

		{// 指を離した時点でブロックを動かしたものとみなす
			// Any release of a held piece is a move, even when the piece goes back to the tray.
			moveCount++;
			DataContainer<Data.Root>.Data.userdata.record.allMoveCount++;

			// クエスト進捗.
			QuestReporter.Move();
		}

		currentShadowRoot.gameObject.SetActive(false);									// 影を無くす
		// Reparenting keeps the piece's world position, so the drop spot is measured where the
		// finger left it.
		currentRoot.transform.parent = transform;
		clickObject.transform.position = Vector3.zero;									// クリック位置を原点に戻す
		Vector3 boardPosition = transform.InverseTransformPoint(currentRoot.transform.position); // 影の現在地
		Point pos = Coordinate.WorldToPuzzle(boardPosition);												// ブロック情報を座標データに変換
		if (!currentRoot.IsValidPosition(boardInfos, pos))
		{	// 座標が内部の範囲外なら以前の位置に戻す
			// Play and tray lists share indices, so the matching tray copy gives the spot to
			// return to.
			int index = boxRootWidgets.FindIndex((BoxRootWidgetHandler item) =>
			{
				return item == currentRoot;
			});
			OnMouseUpAnimation(boxInitRootWidgets[index], currentRoot, Vector3.one * (InitCoordinate.sizeX / Coordinate.sizeX), 0.2f);
			SingletonMonoBehaviour<SoundManager>.Instance.Play("se_blockwrong", Director.Instance.volumeRate, 1f, false);

		}
		else
		{	// 範囲内ならば（ブロックが置ける場合）座標位置にブロックを動かす
			var setPt = Coordinate.WorldToPuzzle(currentRoot.transform.localPosition);
			var boardPosition2 = Coordinate.PuzzleToWorld(setPt); 			// 格子状のブロック位置

			boardPosition2.z = -2;
			// Marks the piece's cells as occupied in boardInfos before the clear check below reads
			// them.
			currentRoot.SetValidPosition(boardInfos, pos, true);
			currentRoot.transform.localPosition = boardPosition2;
			currentRoot.transform.localScale = Vector3.one;
			currentRoot.SetShadow(false);												// 影を無くす

			SingletonMonoBehaviour<SoundManager>.Instance.Play("se_blockdown", Director.Instance.volumeRate, 1f, false);
		}
		currentRoot.SetOutline(false);													// ブロックのOutlineを消灯
		currentBox = null;
		currentRoot = null;

		// The clear check runs after every release, so the final snap that fills the last empty
		// cell raises onPuzzleClear.
		if (IsCleared() && onPuzzleClear != null)										// ゲームをクリアしたかチェック
		{
			onPuzzleClear(playTime, moveCount);
			StopHintAnimation();														// ヒントアニメーション停止
		}

		if (onMouseCount != null)														// ブロックを動かした回数表示
			onMouseCount(moveCount);
	}

	// ブロックがドラッグを離した時、ゲーム盤外ならば戻す
	void OnMouseUpAnimation(BoxRootWidgetHandler handler, BoxRootWidgetHandler rootHandler, Vector3 scale, float time)
	{
		// Finishes any tween still running under this piece's name, so a new return animation does
		// not overlap an older one.
		HOTween.Complete(rootHandler.name);

		var oldPos = handler.transform.localPosition;
		// OnMouseDown refuses pieces with this flag off, so a piece cannot be grabbed until its
		// return tween completes.
		rootHandler.isPermitClick = false;																			// 移動中はクリック不可
		// The OnComplete callback turns clicking back on once both tweens finish.
		var seq = new Holoville.HOTween.Sequence(new SequenceParms().Id("OnMouseUpAnimation").Id(rootHandler.name).OnComplete(delegate { rootHandler.isPermitClick = true; }));	// クリック可能になるCallback
		// Position and scale tweens are both inserted at time 0, so they run together.
		seq.Insert(0, HOTween.To(rootHandler.transform, time, "localPosition", oldPos));
		seq.Insert(0, HOTween.To(rootHandler.transform, time, "localScale", scale));
		seq.Play();
	}

	/// <summary>
	/// やり直しボタン処理.
	/// </summary>
	public void UseReply()
	{
		// Also lifts the block set by a clear-position start, letting play resume.
		isBlockedGame = false;
		// ブロック全てを下画面に配置し直す
		for (int i = 0; i < boxRootWidgets.Count; i++)
		{
			boxShadowRootWidgets[i].gameObject.SetActive(false);
			// Every piece, including ones already on the board, tweens back to its tray copy at
			// tray scale.
			OnMouseUpAnimation(boxInitRootWidgets[i], boxRootWidgets[i],  Vector3.one * (InitCoordinate.sizeX / Coordinate.sizeX),0.2f);
		}

		// The sound chosen depends on whether any cell was occupied before the reset.
		bool isSe = true;
		for (int i = 0; i < boardInfos.Count; i++)
		{ // 格子配置状況を初期化
			if (boardInfos[i].index >= 0)
				isSe = false;
			boardInfos[i].index = -1;
		}
		if (!isSe)
			SingletonMonoBehaviour<SoundManager>.Instance.Play("se_blockreset", Director.Instance.volumeRate, 1f, false);
		else
			SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", Director.Instance.volumeRate, 1f, false);

	}

	/// <summary>
	/// ヒント使用処理.
	/// </summary>
	/// <returns></returns>
	public bool UseHint()
	{
		// Shows at most one hint per call, taking hint pieces in list order and skipping ones
		// already shown.
		for (int i = 0; i < boxHintRootWidgets.Count; i++)
		{	// ヒントを表示する
			if (boxHintRootWidgets[i].usedHint)		// ヒント済みか
				continue;
			var validHint = false;
			// ブロックの配置先候補
			int boardInfoIndex = boardInfos.FindIndex((BoardInfo item) =>
			{
				// Looks up the board cell under the hint piece's first cell.
				return item.point == boxHintRootWidgets[i].points[0];
			});
			if (boardInfoIndex < 0)	// 空きなし
			{
				Debug.Log("Not Valid");
				return false;
			}
			else if (boardInfos[boardInfoIndex].index < 0)	// 空きあり
			{
				validHint = true;
			}
			else if (boardInfos[boardInfoIndex].index >= 0)		// すでにブロックが置かれていた場合
			{
				// The cell is occupied, so the hint piece's cells are compared with every cell
				// holding the same occupant index.
				List<int> indexListA = new List<int>();
				for (int j = 0; j < boxHintRootWidgets[i].points.Count; j++)
				{
					indexListA.Add(Coordinate.PuzzleToIndex(boxHintRootWidgets[i].points[j]));
				}
				List<int> indexListB = new List<int>();
				for (int j = 0; j < boardInfos.Count; j++)
				{
					if (boardInfos[boardInfoIndex].index == boardInfos[j].index)
					{
						indexListB.Add(Coordinate.PuzzleToIndex(boardInfos[j].point));
					}
				}
				// Equal counts with all sorted cells matching means that cell already holds the
				// right piece in the right spot, so the next hint is tried; e.g. {3,4,5} against
				// {3,4,8} differs at the third entry and the hint is shown.
				if (indexListA.Count == indexListB.Count)
				{
					indexListA.Sort((int x, int y) =>
					{
						return x.CompareTo(y);
					});
					indexListB.Sort((int x, int y) =>
					{
						return x.CompareTo(y);
					});
					for (int j = 0; j < indexListA.Count; j++)
					{
						if (indexListA[j] != indexListB[j])
						{
							validHint = true;
							break;
						}
					}
				}
				else
				{
					validHint = true;
				}
			}
			if (validHint)	// 解を表示する
			{
				boxHintRootWidgets[i].gameObject.SetActive(true);
				boxHintRootWidgets[i].usedHint = true;
				StartHintAnimation(boxHintRootWidgets[i]);
				return true;
			}
		}
		return false;
	}

	// ヒントアクション
	void StartHintAnimation(BoxRootWidgetHandler handler)
	{
		// A temporary parent at the piece's render centre makes the scale and rotation pivot
		// around that centre.
		var obj = new GameObject();
		obj.transform.parent = transform;
		obj.transform.position = Scene.GetRenderBound(handler.gameObject).center;
		handler.transform.parent = obj.transform;
		// Starts twice as large and turned 90 degrees, then both tween back to normal over 0.5
		// seconds.
		obj.transform.localScale = Vector3.one * 2;
		obj.transform.eulerAngles = new Vector3(0, 0, 90);
		var seq = new Holoville.HOTween.Sequence(new SequenceParms().OnComplete(delegate
		{
			// Once the tween ends the piece returns to this transform, keeping its world position,
			// and the temporary parent is destroyed.
			handler.transform.parent = transform;
			Destroy(obj);
		}));
		seq.Insert(0, HOTween.To(obj.transform, 0.5f, "localScale", Vector3.one));
		seq.Insert(0, HOTween.To(obj.transform, 0.5f, "eulerAngles", Vector3.zero));
		seq.Play();
	}

	// ゲームをクリアしたか
	bool IsCleared()
	{
		for (int i = 0; i < boardInfos.Count; i++)
		{
			// Any empty cell, index below zero, means the puzzle is not yet solved; a board with
			// no cells counts as cleared.
			if (boardInfos[i].index < 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 盤面プレビュー.
	/// </summary>
	/// <param name="isShow"></param>
	public void Solution(bool isShow)
	{
		for (int i = 0; i < boxHintRootWidgets.Count; i++)
		{
			// Shows or hides every hint piece at once, whether or not it was used as a hint.
			boxHintRootWidgets[i].gameObject.SetActive(isShow);
		}
	}

	// ヒントアクション停止
	void StopHintAnimation()
	{
		for (int i = 0; i < boxHintRootWidgets.Count; i++)
		{
			// Hides every hint piece; usedHint flags are left as they are.
			boxHintRootWidgets[i].gameObject.SetActive(false);
		}
	}

	// ゲームオブジェクトが消えるアニメーションだけ
	public void ClearAnimation()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_blockani", Director.Instance.volumeRate, 1f, false);
		for (int i = 0; i < boxRootWidgets.Count; i++)
		{
			// Shadows are hidden and each part of every play piece gets isClear set.
			boxShadowRootWidgets[i].gameObject.SetActive(false);
			for (int j = 0; j < boxRootWidgets[i].boxWidgets.Count; j++)
				boxRootWidgets[i].boxWidgets[j].isClear = true;

		}
	}
}
