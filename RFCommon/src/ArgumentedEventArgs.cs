/*
 * Event arguments carrying one untyped payload, Argument, which each handler must cast to the type
 * it expects.
 */
using System;

namespace RFCommon
{
    public class ArgumentedEventArgs : EventArgs
    {
        public object Argument { get; set; }

    }
}
