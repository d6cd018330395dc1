/// <summary>
/// Computes a 32-bit FNV-1 hash, multiplying by the prime before XOR-ing in each byte. With a bit
/// count below 32, it XOR-folds the top bits onto the low bits and masks to that width.
/// </summary>
public class FNV
{
    private int shift;
    private uint mask;

    public FNV()
    {
        this.shift = 0;
        this.mask = uint.MaxValue;
    }

    public FNV(int bits)
    {
        this.shift = 32 - bits;
        this.mask = ((uint)(1 << bits)) - 1;
    }

    public uint ComputeHash(byte[] data)
    {
        uint hash = 2166136261;

        unchecked
        {
            foreach (byte b in data)
            {
                hash = (hash * 16777619) ^ b;
            }
        }

        if (this.shift == 0)
        {
            return hash;
        }
        else
        {
            return (hash ^ (hash >> this.shift)) & this.mask;
        }
    }
}
