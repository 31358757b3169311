// How a channel takes in-app payments (ChannelConfigVO.PaymentType).
public enum PaymentType
{
    GooglePlay
}
