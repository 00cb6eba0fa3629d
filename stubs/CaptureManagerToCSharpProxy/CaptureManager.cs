// Stand-in for the CaptureManager SDK's C# proxy (CaptureManagerToCSharpProxy and .Interfaces),
// webcam capture over Media Foundation. No video capture source is present: the source list is
// empty, and without the native capture engine no sink factory, source, session or webcam
// control can be made (their factories return null), so the program's camera code stops early.
using System;

namespace CaptureManagerToCSharpProxy.Interfaces
{
    public interface ISampleGrabberCall
    {
        object getTopologyNode();

        void readData(byte[] aData, out uint aByteSize);
    }

    public interface ISampleGrabberCallSinkFactory
    {
        bool createOutputNode(Guid aMajorType, Guid aSubType, uint aSampleByteSize, out ISampleGrabberCall aISampleGrabberCall);
    }

    public interface ISinkControl
    {
        void createSinkFactory(Guid aContainerTypeGUID, out ISampleGrabberCallSinkFactory aSinkFactory);
    }

    public interface IWebCamControl
    {
        void getCamParametrs(out string aXMLstring);

        void getCamParametr(uint aParametrIndex, out int aCurrentValue, out int aMin, out int aMax, out int aStep, out int aDefault, out int aFlag);

        void setCamParametr(uint aParametrIndex, int aNewValue, int aFlag);
    }

    public interface ISourceControl
    {
        bool createSourceNode(string aSymbolicLink, uint aIndexStream, uint aIndexMediaType, object aPtrDownStreamTopologyNode, out object aPtrPtrTopologyNode);

        IWebCamControl createWebCamControl(string aSymbolicLink);
    }

    public interface ISession
    {
        bool startSession(long aStartPositionInHundredNanosecondUnits, Guid aGUIDTimeFormat);

        bool closeSession();
    }

    public interface ISessionControl
    {
        ISession createSession(object[] aArrayPtrSourceNodesOfTopology);
    }
}

namespace CaptureManagerToCSharpProxy
{
    using CaptureManagerToCSharpProxy.Interfaces;

    public class CaptureManager
    {
        // Media Foundation subtypes whose stride is known: data1 of MFVideoFormat_RGB32 and
        // MFVideoFormat_RGB24 (the rest of the GUID is the common base).
        private static readonly Guid RGB32 = new Guid(0x00000016, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
        private static readonly Guid RGB24 = new Guid(0x00000014, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);

        public CaptureManager()
        {
        }

        public CaptureManager(string aCaptureManagerDLLFilePath)
        {
        }

        /// <summary>No video capture device is present: an XML list with no Source.</summary>
        public void getCollectionOfSources(ref string aPtrXMLstring)
        {
            aPtrXMLstring = "<?xml version=\"1.0\"?><Sources />";
        }

        /// <summary>Without the capture engine no sink factory is offered: an XML list with none.</summary>
        public void getCollectionOfSinks(ref string aPtrXMLstring)
        {
            aPtrXMLstring = "<?xml version=\"1.0\"?><SinkFactories />";
        }

        /// <summary>
        /// Bytes per row of a bottom-up RGB bitmap of the given width, rounded up to 4 bytes:
        /// 4 bytes a pixel for RGB32, 3 for RGB24. Other subtypes are not known: false, stride 0.
        /// </summary>
        public bool getStrideForBitmapInfoHeader(Guid aMFVideoFormat, uint aWidthInPixels, out int aPtrStride)
        {
            int bytesPerPixel = aMFVideoFormat == RGB32 ? 4 : aMFVideoFormat == RGB24 ? 3 : 0;
            aPtrStride = ((int)aWidthInPixels * bytesPerPixel + 3) & ~3;
            return bytesPerPixel != 0;
        }

        /// <summary>No capture engine: null.</summary>
        public ISinkControl createSinkControl()
        {
            return null;
        }

        /// <summary>No capture engine: null.</summary>
        public ISourceControl createSourceControl()
        {
            return null;
        }

        /// <summary>No capture engine: null.</summary>
        public ISessionControl createSessionControl()
        {
            return null;
        }
    }
}
