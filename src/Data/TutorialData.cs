/*
 * Holds the tutorial and review flags, saved as JSON under "tutorialdata".
 */
namespace Data
{
	public class TutorialData
	{
		public TutorialRecord record = new TutorialRecord();

		public void SaveContext()
		{
			Record.Save("tutorialdata", record);
		}
	}

	public class TutorialRecord
	{
		public bool isOpendReview;
		public bool isShownTutorial;
	}
}
