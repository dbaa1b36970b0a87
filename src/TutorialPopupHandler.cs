/*
 * Runs the tutorial as a page counter. Page 0 is the intro, pages 1 and 2 load built-in practice
 * levels into puzzleCtrl, page 3 shows TutorialClearPopup, and any later page reports the tutorial
 * and closes. Each cleared puzzle or button press calls OnClearPopup, which adds one to page and
 * redraws through SetView.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class TutorialPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd 
{
	[SerializeField]
	private tk2dCamera cam;
	[SerializeField]
	private GameObject curtain;
	
	public GameObject page0;
	public GameObject page1;
	
	public tk2dTextMesh desc;
	
	public TutorialCtrl puzzleCtrl;
	public GameObject skip;
	
	public GameObject topDown;
	public GameObject bottom;
	public GameObject bottomUp;
	public GameObject bottomDown;
	public GameObject initPoint;
	
	Data.Level level1;
	Data.Level level2;
	
	int page;
	
	void Awake()
	{	
		Debugger.Assert(cam != null, "TutorialPopupHandler cam != null");
		Debugger.Assert(curtain != null, "TutorialPopupHandler curtain != null");
		Debugger.Assert(puzzleCtrl != null, "TutorialPopupHandler puzzleCtrl != null");
		Debugger.Assert(skip != null, "TutorialPopupHandler skip != null");
	}
	
	public void DoDataExchange()
	{
	}
	
	public void OnEnterPopup(object param) 
	{
		puzzleCtrl.onPuzzleClear += OnClear;
		// A true parameter starts at the intro page; false goes straight to the first practice
		// level.
		page = (bool)param ? 0 : 1;
		
		SetLevel();
		
		SetView();
		
	}
	
	public void OnLeavePopup() 
	{
		puzzleCtrl.onPuzzleClear -= OnClear;
		
		// InitMapInfo overwrote the shared Coordinate width and height, so they are set back from
		// the current level when there is one.
		if(DataContainer<Data.Root>.Data.currentLevel != null)
		{
			Coordinate.width = DataContainer<Data.Root>.Data.currentLevel.width;
			Coordinate.height = DataContainer<Data.Root>.Data.currentLevel.height;	
		}
	}
	
	void SetLevel()
	{
		// Builds the two practice levels in memory instead of loading them.
		level1 = new Data.Level();
		level1.height = 2;
		level1.width = 3;
		level1.blockcount = 1;
		level1.num = 0;
		
		level1.level = new byte[1][];
		level1.level[0] = new byte[]{ 1, 3, 4, 5 };
		
		level1.index = new byte[1] { 0 };
		
		level2 = new Data.Level();
		
		level2.height = 3;
		level2.width = 3;
		level2.blockcount = 2;
		level2.num = 0;
		
		level2.level = new byte[3][];
		
		level2.level[0] = new byte[]{ 1, 3, 6, 7 };
		level2.level[1] = new byte[]{ 4, 5, 8 };
		level2.level[2] = new byte[]{ 0, 3 };
		
		level2.index = new byte[3] { 2, 1, 0 };
	}
	
	void InitMapInfo()
	{
		float len = 1.78f;
		
		Coordinate.sizeX = len;
		Coordinate.sizeY = len * 0.866f;
		// Each practice level takes its own width and height: level1 is 3x2, level2 3x3.
		Data.Level level = page == 2 ? level2 : level1;
		Coordinate.width = level.width;
		Coordinate.height = level.height;
		
		float bannerPositionY = BlockBannerAnchor.GetBannerPositionY();

		// banner
		bottom.transform.localPosition = new Vector3(bottom.transform.localPosition.x, bannerPositionY, bottom.transform.localPosition.z);

		// control
		puzzleCtrl.transform.localPosition = new Vector3(puzzleCtrl.transform.localPosition.x, 1, puzzleCtrl.transform.localPosition.z);
	}
	
	void OnClear()
	{
		// The curtain stays up during the clear animation, and one second later the next page is
		// shown, whose SetView hides it again.
		curtain.SetActive(true);
		
		puzzleCtrl.ClearAnimation();
		
		Invoke("OnClearPopup", 1f);
	}
	
	void OnClearPopup () 
	{
		page++;
		
		SetView();
	}
	
	void SetView()
	{
		curtain.SetActive(false);
		
		page0.SetActive(false);
		page1.SetActive(false);
		
		if(page == 0)
		{
			page0.SetActive(true);
		}
		else if(page == 1)
		{
			page1.SetActive(true);
			desc.text = "Move block to\nfill up the board.";
			desc.Commit();
			InitMapInfo();
			puzzleCtrl.LoadLevel(level1);
		}
		else if(page == 2)
		{
			page1.SetActive(true);
			desc.text = "This is Fake level.\nBeware of the tricks of the\nextra blocks!";
			desc.Commit();
			InitMapInfo();
			puzzleCtrl.LoadLevel(level2);
		}
		else if(page == 3)
		{
			// Closing the clear popup advances to page 4, which closes the tutorial.
			Scene.ShowPopup("TutorialClearPopup", null, ok =>
			{
				OnClearPopup();
			});	
		}
        else
        {
            // Only this path, after the last page, calls QuestReporter.Tutorial; skipping closes
            // without it.
            TaskManager.StartCoroutine(Director.popupTransition.ShowTransitionEffect(1f,
                () =>
                {
					QuestReporter.Tutorial();
                    Scene.ClosePopup(null);
                },
                () =>
                {
                }
                ));
        }
	}
	
	/// <summary>
	/// Advances from the intro page to the first practice level.
	/// </summary>
	void OnClickPlay()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
		OnClearPopup();
	}
	
	void OnClickSkip()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play("se_btnclick", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
        TaskManager.StartCoroutine(Director.popupTransition.ShowTransitionEffect(1f,
            () =>
            {
                Scene.ClosePopup(null);
            },
            () =>
            {
            }
            ));
	}
}
