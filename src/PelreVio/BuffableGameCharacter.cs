namespace PelreVio
{
    //a character that buffs can be put on
    public interface BuffableGameCharacter
    {
        void AddBuff(Buff _buff);
        void AddBuff(int _buffID, int _buffValue);
        void RemoveBuff(int _buffID);
    }
}
