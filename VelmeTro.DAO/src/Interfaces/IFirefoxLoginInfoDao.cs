namespace VelmeTro.DAO.Interfaces
{
    /// <summary>
    /// Declares no members; the factory hands it out but nothing reads through it.
    /// </summary>
    public interface IFirefoxLoginInfoDao
    {
    }
}
