namespace LanriRen.QUALARO.Entities
{
    /// <summary>
    /// Base of every stored entity: its key.
    /// </summary>
    public abstract class AbstractEntity<TKey>
    {
        public TKey Id { get; set; }
    }
}
