/*
 * Model for a video recording profile whose read-only DisplayName simply returns its Description.
 */
using MelviNor.Client.UIFramework;



namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public class VideoRecordProfile : ModelBase
    {
        public string Pofile { get; set; }
        public string Description { get; set; }
        public string DisplayName
        {
            get { return Description; }
        }
    }

    
}
