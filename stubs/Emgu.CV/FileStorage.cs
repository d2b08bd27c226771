// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: Emgu.CV.FileStorage and FileNode wrap
// OpenCvSharp's, for reading back a model that SVM.Save wrote.
using System;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class FileStorage : IDisposable
    {
        [Flags]
        public enum Mode
        {
            Read = 0,
            Write = 1,
            Append = 2,
            Memory = 4,
            FormatAuto = 0,
            FormatXml = 8,
            FormatYaml = 16
        }

        private readonly Cv.FileStorage storage;

        public FileStorage(string source, Mode flags, string encoding = null)
        {
            storage = new Cv.FileStorage(source, (Cv.FileStorage.Modes)flags, encoding);
        }

        /// <summary>The top-level mapping of the file.</summary>
        public FileNode GetRoot(int streamIdx = 0)
        {
            return new FileNode(storage.Root(streamIdx), storage);
        }

        public void Dispose()
        {
            storage.Dispose();
        }
    }

    public class FileNode
    {
        private readonly Cv.FileNode node;
        private readonly Cv.FileStorage rootOf;

        /// <summary>rootOf is the storage whose root this node is, or null.</summary>
        internal FileNode(Cv.FileNode node, Cv.FileStorage rootOf)
        {
            this.node = node;
            this.rootOf = rootOf;
        }

        /// <summary>
        /// The node a saved model is written under: for the root, its first element (the first
        /// top-level node of the file); for any other node, the node itself.
        /// </summary>
        internal Cv.FileNode ModelNode => rootOf != null ? rootOf.GetFirstTopLevelNode() : node;
    }
}
