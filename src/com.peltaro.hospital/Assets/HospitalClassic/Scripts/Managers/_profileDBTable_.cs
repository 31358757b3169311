/// <summary>
/// A cloud-save profile as the game server keeps it: where its save file can be downloaded.
/// </summary>
public class _profileDBTable_
{
	public string S3_Uni_URL;
}
