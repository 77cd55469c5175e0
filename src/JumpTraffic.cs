public class JumpTraffic : TrafficBase
{
}
