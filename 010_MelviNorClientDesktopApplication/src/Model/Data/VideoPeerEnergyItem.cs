/*
 * Plain data holder pairing a channel ID with its peer energy reading and a timestamp kept as a
 * string.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public class VideoPeerEnergyItem
    {
        public int ChannelID { get; set; }
        ///<summary>
        /// 音量检测
        ///</summary>
        public int PeerEnergy { get; set; }
        public string CurrentDateTime { get; set; }

        public VideoPeerEnergyItem()
        {

        }


    }
}
