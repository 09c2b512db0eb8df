/*
 * Categories of cost, sent by protobuf-net as these fixed numbers; changing a number breaks
 * messages already encoded.
 */
namespace ProtoBuf.Message
{
    [ProtoBuf.ProtoContract(Name = @"CostTypes")]
    public enum CostTypes
    {
        /// <summary>
        /// This is the zero value, so an unset field of this type reads as ActivityCost.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"ActivityCost", Value = 0)]
        ActivityCost = 0,
        [ProtoBuf.ProtoEnum(Name = @"BasicCost", Value = 1)]
        BasicCost = 1,
        [ProtoBuf.ProtoEnum(Name = @"BusinessTripCost", Value = 2)]
        BusinessTripCost = 2,
        [ProtoBuf.ProtoEnum(Name = @"PaperCost", Value = 3)]
        PaperCost = 3,
        [ProtoBuf.ProtoEnum(Name = @"TravelTimeCost", Value = 4)]
        TravelTimeCost = 4,
        /// <summary>
        /// UnknownCostType is 5, not 0, so it is never the default value.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"UnknownCostType", Value = 5)]
        UnknownCostType = 5,
    }
}
