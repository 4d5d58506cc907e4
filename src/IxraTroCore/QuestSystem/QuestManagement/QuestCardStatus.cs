public enum QuestCardStatus
{
    Invisible, Upcoming, Active, Inactive
}
