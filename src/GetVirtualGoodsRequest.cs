/*
 * A request type with no members of its own; all it has comes from BaseRequest.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UniRx;

public class GetVirtualGoodsRequest : BaseRequest
{
}
