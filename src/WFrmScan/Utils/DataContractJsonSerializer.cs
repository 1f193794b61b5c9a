/*
 * Empty class; inside Utils its name hides the framework JSON serializer.
 */
namespace Utils
{
    class DataContractJsonSerializer
    {
    }
}
