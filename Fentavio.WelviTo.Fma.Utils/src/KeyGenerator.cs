namespace Fentavio.WelviTo.Fma.Utils
{
    public class KeyGenerator
    {
        /// <summary>Returns the shared static instance of KeyGenerator</summary>
        public static KeyGenerator Instance => _instance;

        /// <summary>Returns a new unique key in an atomic operation</summary>
        public int NewKey()
        {
            // The increment and read happen under one lock, so concurrent callers never get the
            // same key; keys start at 1.
            lock (this) return _lastUsedKey = _lastUsedKey + 1;
        }

        private static KeyGenerator _instance = new KeyGenerator();
        private int _lastUsedKey;
    }
}
