/*
 * Groups conditions into one step. A card satisfies the step only when it meets every condition,
 * so an empty step accepts any card. Equality and hashing follow the conditions in the order they
 * were added.
 */
using System.Collections.Generic;

public class Step {

    public void AddCondition(Condition condition) => conditions.Add(condition);
    public List<Condition> Conditions() => conditions;

    public bool IsSatisfied(Card card)
    {
        bool isSatisfied = true;
        // Keeps checking after the first failure, so every condition's IsSatisfied runs once per
        // call.
        for (var i = 0; i < conditions.Count; i++)
        {
            Condition condition = conditions[i];
            if (!condition.IsSatisfied(card)) 
            {
                isSatisfied = false;
            }
        }
        return isSatisfied;
    }

    private readonly List<Condition> conditions = new List<Condition>();

    private bool Equals(Step other) {

        // Comparison is positional, so the same conditions added in a different order make unequal
        // steps.
        if (conditions.Count != other.conditions.Count) return false;

        for (var i = 0; i < conditions.Count; i++) {
            Condition condition = conditions[i];
            if(!condition.Equals(other.conditions[i])) return false;
        }
        
        return true;
    }
 
    public override bool Equals(object obj) {
        if(obj == null) return false;
        if(ReferenceEquals(this, obj)) return true;
        if(obj.GetType() != GetType()) return false;
        return Equals((Step) obj);
    }

    public override int GetHashCode() {
        if (conditions == null) return 0;
        int hash = 0;
        foreach (Condition condition in conditions) {
            // Folds in order with factor 31; condition hashes 3 then 5 give 3*31+5 = 98, so order
            // changes the result.
            hash = hash * 31 + condition.GetHashCode();
        }
        return hash;
    }

    public override string ToString() {
        string value = string.Empty;
        foreach (Condition condition in conditions) {
            value += condition + " ";
        }

        return value;
    }

}
