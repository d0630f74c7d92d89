/*
 * Keeps a set of blackboard items that other code adds, queries and removes; ConsumeAll empties
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;

public class BlackboardManager : Service
    {
        private HashSet<BlackboardItem> items = new HashSet<BlackboardItem>();

        public void Add(BlackboardItem item)
        {
            items.Add(item);
        }

        public bool Has(BlackboardItem item)
        {
            return items.Contains(item);
        }

        public BlackboardItem GetItem(BlackboardItem item)
        {
            // Matches by the argument's runtime type, not by Equals, and returns null when no item
            // of that type is held.
            return items.ToList().Find(x => x.GetType().Equals(item.GetType()));
        }

        public void Consume(BlackboardItem item)
        {
            items.Remove(item);
        }

        public void ConsumeAll()
        {
            items.Clear();
        }
    }
