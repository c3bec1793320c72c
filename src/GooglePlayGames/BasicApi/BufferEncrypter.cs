/*
 * Callback that takes a bool flag and a byte buffer and returns a byte buffer.
 */
namespace GooglePlayGames.BasicApi
{
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
