/*
 * Six comparison options, LT, LTEQ, GT, GTEQ, EQ and NEQ, with implicit values 0 to 5.
 */
namespace MelviNor.Client.UIFramework.Converters
{
    public enum ConditionParameter
    {
        LT,
        LTEQ,
        GT,
        GTEQ,
        EQ,
        NEQ,
    }
}
