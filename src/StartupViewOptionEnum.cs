/*
 * Defines two startup view choices; LastTaskList, being zero, is the enum's default value.
 */
namespace QuadeVan.GeneralTaskList
{
    public enum StartupViewOptionEnum
    {
        LastTaskList = 0,
        SpecificTaskList = 1
    }
}
