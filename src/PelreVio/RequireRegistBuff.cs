namespace PelreVio
{
    //a buff whose spells have to be registered while it lasts
    public interface RequireRegistBuff
    {
        void Regist(int _count);
        void UnRegist(int _count);
    }
}
