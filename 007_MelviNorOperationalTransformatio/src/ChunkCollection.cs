/*
 * Keeps an ordered list of text spans in step with edits to the text they mark. Insert adds text
 * that belongs to a span, growing a span it starts in or touches; InsertBlank adds text that
 * belongs to no span, splitting a span it lands inside; Delete cuts a range out of every span it
 * overlaps. Each method walks the list once from the front, shifting later spans, and relies on
 * the spans being sorted by Pos without overlapping.
 */
using System.Collections;
using System.Collections.Generic;

namespace MelviNor.OperationalTransformation.UI
{
    public class ChunkCollection : IEnumerable<Chunk>
    {
        List<Chunk> chunks = new List<Chunk>();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Chunk> GetEnumerator()
        {
            foreach (Chunk s in chunks)
            {
                yield return s;
            }
        }

        public Chunk this[int index]
        {
            get { return chunks[index]; }
        }

        public int Count
        {
            get { return chunks.Count; }
        }

        public void Delete(int pos, int len)
        {
            // cur and reLen track the part of the deleted range not yet handled; spans ending at
            // or before cur are left alone, and once reLen reaches zero each remaining span shifts
            // left by the full len.
            for (int i = 0, cur = pos, reLen = len; i < chunks.Count; i++)
            {
                var chunk = chunks[i];
                if (reLen > 0)
                {
                    if (cur + reLen <= chunk.Pos)
                    {
                        reLen = 0;
                        chunk.Pos -= len;
                    }
                    else if (cur <= chunk.Pos)
                    {
                        // Example: Delete(4,6) on (2,3),(8,4) first trims (2,3) to (2,2), leaving
                        // cur 5 and reLen 5; here it then cuts 2 characters from (8,4) and moves
                        // it to pos, giving (4,2).
                        if (cur + reLen < chunk.Pos + chunk.Len)
                        {
                            chunk.Len -= cur + reLen - chunk.Pos;
                            chunk.Pos = pos;
                            reLen = 0;
                        }
                        else
                        {
                            chunks.RemoveAt(i);
                            int diff = chunk.Pos + chunk.Len - cur;
                            reLen -= diff;
                            cur += diff;
                            i--;
                        }
                    }
                    else if (cur < chunk.Pos + chunk.Len)
                    {
                        if (cur + reLen < chunk.Pos + chunk.Len)
                        {
                            chunk.Len -= reLen;
                        }
                        else
                        {
                            int diff = chunk.Pos + chunk.Len - cur;
                            chunk.Len -= diff;
                            reLen -= diff;
                            cur += diff;
                        }

                        if (chunk.Len == 0)
                        {
                            chunks.RemoveAt(i);
                            i--;
                        }
                    }
                }
                else
                {
                    chunk.Pos -= len;
                }
 
            }
        }

        public void InsertBlank(int pos, int len)
        {
            bool isInserted = false;
            for (int i = 0; i < chunks.Count; i++)
            {
                var chunk = chunks[i];
                if (!isInserted)
                {
                    if (pos <= chunk.Pos)
                    {
                        isInserted = true;
                        chunk.Pos += len;
                    }
                    else if (pos < chunk.Pos + chunk.Len)
                    {
                        // Splits the span at pos so the right part starts after the new text, e.g.
                        // (2,5) with InsertBlank(4,3) becomes (2,2) and (7,3); i++ skips the new
                        // part so it is not shifted a second time.
                        chunks.Insert(i + 1, new Chunk(pos + len, chunk.Len - pos + chunk.Pos));
                        chunk.Len = pos - chunk.Pos;
                        isInserted = true;
                        i++;
                    }
                }
                else
                {
                     chunk.Pos += len;
                }
            }
        }

        public void Insert(int pos, int len)
        {
            bool isInserted = false;
            for (int i = 0; i < chunks.Count; i++)
            {
                var chunk = chunks[i];
                if (!isInserted)
                {
                    // A pos before this span becomes a new span at i, and the old span, now at
                    // i+1, is shifted on the next pass; a pos at a span's start or end extends
                    // that span instead, e.g. Insert(5,4) on (2,3) gives (2,7).
                    if (pos < chunk.Pos)
                    {
                        chunks.Insert(i, new Chunk(pos, len));
                        isInserted = true;
                    }
                    else if(pos <= chunk.Pos + chunk.Len)
                    {
                        chunk.Len = chunk.Len + len;
                        isInserted = true;
                    }
                }
                else
                {
                    chunk.Pos += len;
                }
            }

            if (!isInserted)
            {
                chunks.Add(new Chunk(pos, len));
            }
        }

    }
}
