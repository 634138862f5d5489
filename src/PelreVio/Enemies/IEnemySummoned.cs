namespace PelreVio.Enemies
{
    //an enemy that a master (a boss or the player) summons and sets up
    public interface IEnemySummoned
    {
        void SetByMaster(params object[] _objs);
    }
}
