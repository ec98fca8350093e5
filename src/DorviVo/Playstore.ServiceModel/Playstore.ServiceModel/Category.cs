/*
 * Plain category record: string ids and text fields, an integer Order and an IsActive flag. Unset
 * fields keep type defaults (null, 0, false).
 */
namespace Playstore.ServiceModel.Types
{
    public class Category
    {
        public virtual string CategoryId { get; set; }
        public virtual string ParentId { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual string BackgroundImage { get; set; }
        public virtual int Order { get; set; }
        public virtual bool IsActive { get; set; }

    }
}
