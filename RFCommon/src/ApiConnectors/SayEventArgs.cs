/*
 * Immutable event payload that carries a message, a quiet flag and a severity level. The flag is
 * taken from isFromIntegration and defaults to true, and the severity defaults to Inform.
 */
using System;
using TetrFramework;

namespace RFCommon.ApiConnectors
{
    public class SayEventArgs : EventArgs 
    {
        private readonly string _callout;
        private readonly bool _quiteMode;
        private readonly SeverityLevel _severityLevel;

        public SayEventArgs(string callout, bool isFromIntegration = true,  SeverityLevel severityLevel = SeverityLevel.Inform)
        {
            _callout = callout;
            _quiteMode = isFromIntegration;
            _severityLevel = severityLevel;
        }

        public string Callout => _callout;
        public bool QuiteMode => _quiteMode;
        public SeverityLevel SeverityLevel => _severityLevel;
    }
}
