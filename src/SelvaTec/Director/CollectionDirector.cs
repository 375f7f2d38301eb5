/*
 * Scene director for the collection screen that holds a collection manager and a gold-drive
 * manager. Both of its setup hooks are empty.
 */
using SelvaTec.Collection;
using SelvaTec.Common;
using SelvaTec.Shop;

namespace SelvaTec.Director
{
    public class CollectionDirector : BaseDirector
    {
        public CollectionManager collectionManager;
        public GoldDriveManager gdManager;
        
        protected override void FirstRun()
        {
        }

        protected override void Init()
        {
        }
    }
}
