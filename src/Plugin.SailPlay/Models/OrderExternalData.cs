/*
 * Generic wrapper that holds a single value in its Data property.
 */
namespace Plugin.SailPlay.App.Models
{
    public class OrderExternalData<T>
    {
        public T Data { get; set; }
    }
}
