/*
 * Describes one span of text by its start position Pos and its length Len, and formats itself as
 * (Pos,Len).
 */
namespace MelviNor.OperationalTransformation.UI
{
    public class Chunk
    {
        public int Pos { get; set; }
        public int Len { get; set; }
        public Chunk(int pos, int len)
        {
            Pos = pos;
            Len = len;
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", Pos, Len);
        }
    }
}
