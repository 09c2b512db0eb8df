/*
 * A plain value type that holds one snapshot of call statistics as public fields, with no methods
 * or checks. A new instance has every field set to zero. Assigning it copies all of its fields,
 * and because C# lays struct fields out in declaration order by default, the field order also sets
 * its memory layout.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public struct TovmBitrate
    {
        public float aibitrate;
        public float aobitrate;
        public float aroundtrip;
        public float alaterate;
        public float alossrate;

        public float vibitrate;
        public float vobitrate;
        public float vroundtrip;
        public float vlaterate;
        public float vlossrate;

        public float sentfps; 
        public float senthighlayerfps;
        public float sentmiddlelayerfps;
        public float sentlowlayerfps;

        /// <summary>
        /// The per-layer cost time, frame size and bitrate groups use the same high, middle, low
        /// order as the fps fields above.
        /// </summary>
        public int high_layer_encoded_frame_max_cost_time;
        public int middle_layer_encoded_frame_max_cost_time;
        public int low_layer_encoded_frame_max_cost_time;

        public int high_layer_encoded_frame_width;
        public int high_layer_encoded_frame_height;
        public int middle_layer_encoded_frame_width;
        public int middle_layer_encoded_frame_height;
        public int low_layer_encoded_frame_width;
        public int low_layer_encoded_frame_height;

        public int high_layer_bitrate;
        public int middle_layer_bitrate;
        public int low_layer_bitrate;
        public int vwidth;
        public int vheight;
        public int deltaqual;

        /// <summary>
        /// The previous and current octet counts are separate ints side by side, and vSRrcvtime is
        /// the only 64-bit field.
        /// </summary>
        public int prevsrvsendoctet;
        public int prevclirecvoctet;
        public int srvsendoctet;
        public int clirecvoctet;
        public long vSRrcvtime;
        public int vdecodeerror;
        public int ffcount;
        public int peercount;
        public int peerloss;
        public int sipProxyStep;
        public int latecount;
        public int neterrorcount;

        public int afec;
        public int aplc;
    };
}
