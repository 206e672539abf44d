/// <summary>
/// Builds a named group of conditions from an XML node and answers whether those conditions hold.
/// The constructor reads the Name attribute and wraps every child node, in document order, in a
/// RuleCondition. The check methods then walk that list and call IsMet on each entry.
/// AllChildrenValid, AllChildrenPass and AllChildrenMatch stop at the first unmet condition and
/// return false, and return true for an empty group. HasFailingChild gives the opposite answer.
/// </summary>
public class RuleGroup
{
    private string name;

    private readonly System.Collections.Generic.List<RuleCondition> conditions = new System.Collections.Generic.List<RuleCondition>();

    public string Name
    {
        get
        {
            return this.name;
        }
        private set
        {
            this.name = value;
        }
    }

    public RuleGroup(System.Xml.XmlNode node)
    {
        // Attributes is null for nodes that are not elements, such as text nodes, and then Name
        // stays null.
        if (node.Attributes != null)
        {
            this.Name = node.Attributes["Name"].Value;
        }

        // Every child node becomes a condition, including text or comment children, so these also
        // add entries that the checks evaluate.
        for (int i = 0; i < node.ChildNodes.Count; i++)
        {
            this.conditions.Add(new RuleCondition(node.ChildNodes[i]));
        }
    }

    public string GetName01()
    {
        return this.name;
    }

    public string GetName02()
    {
        return this.name;
    }

    public string GetName03()
    {
        return this.name;
    }

    public bool AllChildrenValid()
    {
        for (int i = 0; i < this.conditions.Count; i++)
        {
            if (!this.conditions[i].IsMet())
            {
                return false;
            }
        }

        return true;
    }
    public bool HasFailingChild()
    {
        for (int i = 0; i < this.conditions.Count; i++)
        {
            if (!this.conditions[i].IsMet())
            {
                return true;
            }
        }

        return false;
    }
    public bool ScanFromSecond()
    {
        for (int i = 1; i < this.conditions.Count; i++)
        {
            if (!this.conditions[i].IsMet())
            {
                return true;
            }
        }

        return true;
    }

    public bool AllChildrenPass()
    {
        for (int i = 0; i < this.conditions.Count; i++)
        {
            if (!this.conditions[i].IsMet())
            {
                return false;
            }
        }

        return true;
    }
    public bool ScanFromSecondStrict()
    {
        for (int i = 1; i < this.conditions.Count; i++)
        {
            if (!this.conditions[i].IsMet())
            {
                return true;
            }
        }

        return true;
    }
    public bool AllChildrenMatch()
    {
        for (int i = 0; i < this.conditions.Count; i++)
        {
            if (!this.conditions[i].IsMet())
            {
                return false;
            }
        }

        return true;
    }
}
