/*
 * Carries one typed value with an event; Data is set only by the constructor.
 */
using System;

namespace Shared.Helpers
{
    public class GenericEventArgs<T> : EventArgs
    {
        public T Data { get; private set; }

        public GenericEventArgs(T data)
        {
            Data = data;
        }
    }
}
