namespace TordeRel
{
    /// <summary>
    /// An int that is kept masked with a key of its own and guarded by a check value, so that a memory editor
    /// that changes it is noticed: Get then refuses the value.
    /// </summary>
    public class HackerSafeInt
    {
        private const int checkFactor = 7919;

        private static readonly System.Random _random = new System.Random();

        private int _key;
        private int _masked;
        private int _check;

        public HackerSafeInt()
        {
            Set(0);
        }

        /// <summary>
        /// Gets the value. Returns false and leaves value as it is if the stored value was tampered with.
        /// </summary>
        public bool Get(ref int value)
        {
            int unmasked = _masked ^ _key;
            if ((unchecked(unmasked * checkFactor) ^ _key) != _check)
            {
                return false;
            }

            value = unmasked;
            return true;
        }

        public void Set(int value)
        {
            _key = _random.Next();
            _masked = value ^ _key;
            _check = unchecked(value * checkFactor) ^ _key;
        }

        /// <summary>
        /// The value, or 0 if it was tampered with.
        /// </summary>
        public static implicit operator int(HackerSafeInt hackerSafeInt)
        {
            int value = 0;
            hackerSafeInt.Get(ref value);
            return value;
        }
    }
}
