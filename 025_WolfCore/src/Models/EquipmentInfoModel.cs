/*
 * A title and value pair describing one piece of equipment information, both set through the
 * constructor.
 */
namespace Wolf.Core.Models
{
    public class EquipmentInfoModel
    {
        public string Title { get; set; }
        public string Value { get; set; }

        public EquipmentInfoModel(string title, string value)
        {
            Title = title;
            Value = value;
        }
    }
}
