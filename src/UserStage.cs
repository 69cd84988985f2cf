// Own code: UserStage, a stage another player made in the stage editor.
/// <summary>
/// A user's stage as the ready window plays it: its id (Tbl_Stage Game_Mode 100 keeps its stars by
/// it), the maker's name and the stage in the editor's export format.
/// </summary>
public class UserStage {
	public int id;
	public string userName;
	public string data;
}
