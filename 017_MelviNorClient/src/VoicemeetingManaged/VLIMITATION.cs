/*
 * Ten limitation values numbered 0 to 9, with the APL members repeating the L0 to L3 pattern.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public enum VLIMITATION
    { 
        LIMITATION_VOICE = 0,
        LIMITATION_L0,
        LIMITATION_L1,
        LIMITATION_L2, 
        LIMITATION_L3,
        LIMITATION_AP,
        LIMITATION_APL0,
        LIMITATION_APL1,
        LIMITATION_APL2,
        LIMITATION_APL3
    };
}
