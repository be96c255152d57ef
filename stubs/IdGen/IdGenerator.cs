// Stand-in for the IdGen package, which no package source serves: 64-bit ids made of the
// milliseconds since 2015-01-01 (41 bits), the generator id (10 bits) and a sequence (12 bits),
// so ids from one generator are unique and increasing.
namespace IdGen
{
    public class IdGenerator
    {
        private static readonly DateTime Epoch = new DateTime(2015, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private const int GeneratorBits = 10;
        private const int SequenceBits = 12;
        private const long SequenceMask = (1L << SequenceBits) - 1;

        private readonly long generatorId;
        private readonly object gate = new();
        private long lastTick = -1;
        private long sequence;

        public IdGenerator(int generatorId)
        {
            if (generatorId < 0 || generatorId >= 1 << GeneratorBits)
            {
                throw new ArgumentOutOfRangeException(nameof(generatorId));
            }
            this.generatorId = generatorId;
        }

        public long CreateId()
        {
            lock (gate)
            {
                var tick = (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
                if (tick < lastTick)
                {
                    tick = lastTick;
                }
                if (tick == lastTick)
                {
                    sequence = (sequence + 1) & SequenceMask;
                    if (sequence == 0)
                    {
                        // The sequence of this millisecond is used up; move on to the next one.
                        tick = lastTick + 1;
                    }
                }
                else
                {
                    sequence = 0;
                }
                lastTick = tick;
                return (tick << (GeneratorBits + SequenceBits)) | (generatorId << SequenceBits) | sequence;
            }
        }
    }
}
