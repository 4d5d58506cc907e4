public interface ITriggerEvent
{
    void Execute();
}
