/*
 * Holds one benefit entry: a kind from BenefitType, a title and a description, all set by the
 * constructor and still settable afterward.
 */
namespace Wolf.Core.Models
{
    public class BenefitsModel
    {
        /// <summary>
        /// The kinds a benefit entry can be tagged with.
        /// </summary>
        public enum BenefitType
        {
            Train,
            Elevate,
            Connect,
            Track,
            Join,
            Integrate,
            Update,
            Watch,
            Personalize
        }

        public BenefitType Benefit { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public BenefitsModel(BenefitType benefit, string title, string description)
        {
            Benefit = benefit;
            Title = title;
            Description = description;
        }
    }
}
