namespace Tool.Models
{
    internal class ElementMatch
    {
    }

    internal class RequestContext
    {
    }

    internal class Element
    {
    }

    internal class Dynamics
    {
    }

    internal class Layout
    {
    }

    internal enum FilterMode
    {
    }
}
