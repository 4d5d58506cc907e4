public enum QuestAvailableTime
{
}
