namespace GalraVia.Entities
{
    /// <summary>
    /// A electronic type picture entity.
    /// </summary>
    public class ProductPicture : BaseEntity
    {
        public ProductPicture()
        {
        }

        public ProductPicture(byte[] bytes) : this()
        {
            // Keeps the given array reference, so later changes to that array show through.
            Bytes = bytes;
        }

        /// <summary>
        /// The bytes for the picture.
        /// </summary>
        public byte[] Bytes { get; set; }
    }
}
