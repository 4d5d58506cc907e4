// Saved as a number (OfflineDataManager.languageUsed) and used as the index of every string[] { English, Indonesian }.
public enum Language
{
    English = 0,
    Indonesia = 1
}
