/*
 * Collects disposables and disposes them in the order they were added when the scope itself is
 * disposed. An exception from one is passed to the error helper, and the remaining items are still
 * disposed.
 */
using System;
using System.Collections.Generic;
using PJService.Utils;

namespace PJService.Logic.Wrapper
{
    class DisposableScope : IDisposable
    {
        private List<IDisposable> disposables = new List<IDisposable>();
        public void Add( IDisposable disposable )
        {
            this.disposables.Add( disposable );
        }

        public void Dispose()
        {
            foreach ( var d in this.disposables )
            {
                try
                {
                    d.Dispose();
                }
                catch(Exception e)
                {
                    PJServiceErrorHelper.HandleException(e, "Dispose");
                }
            }
        }
    }
}
