/*
 * Runs one action at construction and another at Dispose, so a using block brackets its body with
 * open and close. Both actions are checked for null before open runs.
 */
using System;

namespace ObraNia.Sources.Util
{
    public class Disposable : IDisposable
    {
        private readonly Action _close;

        public Disposable(Action open, Action close)
        {
            if (open == null)
            {
                throw new ArgumentNullException("open");
            }

            if (close == null)
            {
                throw new ArgumentNullException("close");
            }

            _close = close;

            open();
        }
        
        public void Dispose()
        {
            _close();
        }
    }
}
