/*
 * Simulates memory as three fixed arrays: a stack segment and an int segment of 1024 slots each,
 * and a string segment of 128. All three share one word-numbered address space with bases 10000,
 * 20000 and 30000. addString, addInt and malloc record a name's word offset in a table and return
 * a byte pointer equal to that offset times four. Reads and writes go either through a name looked
 * up in the table or through such a pointer, and the offset range decides which array is touched.
 */
using System.Collections.Generic;

namespace Pentium4emulator
{
    public class myRam
    {
        private int[] stkSeg = new int[1024];
        private int[] iSeg = new int[1024];
        private string[] szSeg = new string[128];
        /// <summary>
        /// Dictionary.Add throws on a name already present, and lookups throw on an unknown name.
        /// </summary>
        private Dictionary<string, int> vat = new Dictionary<string, int>();

        private const int stkOffset = 10000;
        private const int iOffset = 20000;
        private const int szOffset = 30000;

        private int iLength = 0;
        private int szLength = 0;

        public int addString(string name, string value)
        {
            szSeg[szLength] = value;
            int offset = szOffset + szLength;
            vat.Add(name, offset);
            szLength++;
            // The first string added sits at offset 30000 and returns pointer 120000.
            return offset * 4;
        }
        public int addInt(string name, int value)
        {
            iSeg[iLength] = value;
            int offset = iOffset + iLength;
            vat.Add(name, offset);
            iLength++;
            return offset * 4;
        }
        /// <summary>
        /// Reserves length int slots without writing them. With iLength 2, malloc of 3 gives offset
        /// 20002 and pointer 80008, and the next free slot becomes 20005.
        /// </summary>
        public int malloc(string name, int length)
        {
            int offset = iOffset + iLength;
            vat.Add(name, offset);
            iLength += length;
            return offset * 4;
        }
        public int saveValue(string name, int value)
        {
            int offset = vat[name];
            if (offset >= stkOffset && offset < iOffset) stkSeg[offset - stkOffset] = value;
            else if (offset >= iOffset && offset < szOffset) iSeg[offset - iOffset] = value;
            else { }

            return value;
        }
        public string saveValue(string name, string value)
        {
            int offset = vat[name];
            if (offset >= szOffset) szSeg[offset - szOffset] = value;
            else { }

            return value;
        }
        public int saveValue(int ptr, int value)
        {
            // A pointer not on a four-byte boundary writes nothing and returns 0. Offsets outside
            // the stack and int ranges are also ignored but still return value.
            if (ptr % 4 != 0) { return 0; }
            int offset = ptr / 4;
            if (offset >= stkOffset && offset < iOffset) stkSeg[offset - stkOffset] = value;
            else if (offset >= iOffset && offset < szOffset) iSeg[offset - iOffset] = value;
            else { }

            return value;
        }
        public string saveValue(int ptr, string value)
        {
            if (ptr % 4 != 0) { return null; }
            int offset = ptr / 4;
            if (offset >= szOffset) szSeg[offset - szOffset] = value;
            else { }

            return value;
        }

        public int getIntValue(string name)
        {
            int offset = vat[name];
            if (offset >= stkOffset && offset < iOffset) return stkSeg[offset - stkOffset];
            else if (offset >= iOffset && offset < szOffset) return iSeg[offset - iOffset];
            else return 0;
        }
        public int getIntValue(int ptr)
        {
            if (ptr % 4 != 0) { return 0; }
            int offset = ptr/4;
            if (offset >= stkOffset && offset < iOffset) return stkSeg[offset - stkOffset];
            else if (offset >= iOffset && offset < szOffset) return iSeg[offset - iOffset];
            else return 0;
        }
        public string getStringValue(string name)
        {
            int offset = vat[name];
            if (offset >= szOffset) return szSeg[offset - szOffset];
            else return null;
        }
        public string getStringValue(int ptr)
        {
            if (ptr % 4 != 0) { return null; }
            int offset = ptr / 4;
            if (offset >= szOffset) return szSeg[offset - szOffset];
            else return null;
        }

        public int getPointer(string name)
        {
            return vat[name] * 4;
        }

        /// <summary>
        /// Forgets every name and rewinds the int and string segments. Array contents stay in place
        /// until later adds overwrite them.
        /// </summary>
        internal void Clear()
        {
            vat.Clear();
            iLength = 0;
            szLength = 0;
        }
    }
}
