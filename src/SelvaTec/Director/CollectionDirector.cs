using SelvaTec.Collection;
using SelvaTec.Common;
using SelvaTec.Shop;

namespace SelvaTec.Director
{
    public class CollectionDirector : BaseDirector
    {
        public CollectionManager collectionManager;
        public GoldDriveManager gdManager;
        
        /// <summary>
        /// Calls the BaseDirector constructor with no added setup.
        /// </summary>
        public CollectionDirector()
        : base()
        {    
        }

        protected override void FirstRun()
        {
        }

        protected override void Init()
        {
        }
    }
}
