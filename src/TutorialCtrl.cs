/// <summary>
/// The tutorial's puzzle: PuzzleCtrl with a plain clear event.
/// </summary>
public class TutorialCtrl : PuzzleCtrl
{
	public new System.Action onPuzzleClear;

	void Awake()
	{
		base.onPuzzleClear += (playTime, moveCount) => { if (onPuzzleClear != null) onPuzzleClear(); };
	}
}
