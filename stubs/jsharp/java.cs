// Stand-in for the J# library's java.util.zip, java.io and java.util, which can't be had here.
// It holds only the members that FileHandlerPak (AddContentPak.cs) calls, and hands the work to
// System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace java.util
{
    public class Enumeration
    {
        private readonly IEnumerator<object> _items;
        private bool _hasMore;

        public Enumeration(IEnumerable<object> items)
        {
            _items = items.GetEnumerator();
            _hasMore = _items.MoveNext();
        }

        public bool hasMoreElements()
        {
            return _hasMore;
        }

        public object nextElement()
        {
            // Asking past the end throws InvalidOperationException in this stub, where Java's
            // Enumeration.nextElement throws NoSuchElementException.
            if (!_hasMore)
                throw new InvalidOperationException("No more elements");
            object current = _items.Current;
            _hasMore = _items.MoveNext();
            return current;
        }
    }
}

namespace java.io
{
    public class InputStream
    {
        private readonly Stream _stream;

        public InputStream(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Returns the number of bytes read, or -1 at the end of the stream.
        /// </summary>
        public int read(sbyte[] buffer, int offset, int length)
        {
            byte[] bytes = new byte[length];
            int read = _stream.Read(bytes, 0, length);
            // A length of zero also gives -1 here, while java.io.InputStream.read returns 0 when
            // asked for zero bytes.
            if (read <= 0)
                return -1;
            Buffer.BlockCopy(bytes, 0, buffer, offset, read);
            return read;
        }

        public void close()
        {
            _stream.Dispose();
        }
    }

    public class OutputStream
    {
        private readonly Stream _stream;

        public OutputStream(Stream stream)
        {
            _stream = stream;
        }

        public void write(sbyte[] buffer, int offset, int length)
        {
            byte[] bytes = new byte[length];
            Buffer.BlockCopy(buffer, offset, bytes, 0, length);
            _stream.Write(bytes, 0, length);
        }

        public void close()
        {
            _stream.Dispose();
        }
    }

    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(string name) : base(File.Create(name))
        {
        }
    }
}

namespace java.util.zip
{
    public class ZipEntry
    {
        internal readonly ZipArchiveEntry Entry;

        internal ZipEntry(ZipArchiveEntry entry)
        {
            Entry = entry;
        }

        public string getName()
        {
            return Entry.FullName;
        }
    }

    public class ZipFile
    {
        private readonly ZipArchive _archive;

        public ZipFile(string name)
        {
            _archive = System.IO.Compression.ZipFile.OpenRead(name);
        }

        public Enumeration entries()
        {
            List<object> entries = new List<object>();
            foreach (ZipArchiveEntry entry in _archive.Entries)
                entries.Add(new ZipEntry(entry));
            return new Enumeration(entries);
        }

        /// <summary>
        /// Returns null when the archive holds no entry of that name.
        /// </summary>
        public ZipEntry getEntry(string name)
        {
            ZipArchiveEntry entry = _archive.GetEntry(name);
            return entry == null ? null : new ZipEntry(entry);
        }

        public java.io.InputStream getInputStream(ZipEntry entry)
        {
            return new java.io.InputStream(entry.Entry.Open());
        }

        public void close()
        {
            _archive.Dispose();
        }
    }
}
