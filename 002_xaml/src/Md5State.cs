/// <summary>
/// The MD5 buffer, four 32-bit words carried from block to block.
/// </summary>
internal struct Md5State
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
