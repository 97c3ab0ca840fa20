//Transaction ids of the game server, as WGTransactions.CallTransaction takes them
public static class TransactType
{
	public const int CreateAccount = 1;
	public const int Recover = 2;
	public const int Login = 3;
	public const int GetAll = 7;	//owned champions, team, quest progress, trophies, amulets and world
	public const int SyncFile = 11;
	public const int GetChampions = 13;
	public const int GetMonsters = 14;
	public const int GetQuests = 15;
}
