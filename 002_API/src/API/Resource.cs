/*
 * Makes Android-generated resource IDs reachable as TORSARIA.Resource through inheritance.
 */
using _Microsoft.Android.Resource.Designer;

namespace TORSARIA
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
    }
}
