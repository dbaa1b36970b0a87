/*
 * Holds the total move count, saved as JSON under "userdata".
 */
namespace Data
{
	public class UserData
	{
		public UserRecord record = new UserRecord();

		public void SaveContext()
		{
			Record.Save("userdata", record);
		}
	}

	public class UserRecord
	{
		public int allMoveCount;
	}
}
