public enum StateType
{
    Init,
    Start,
    In
}
