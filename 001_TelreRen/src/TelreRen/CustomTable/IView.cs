/*
 * Contract for list rows that fill a recycled Android view and name their layout resource.
 */
using Android.Views;
using Android.Widget;

namespace TelreRen.CustomTable
{
    public interface IView
    {

        View GetView(View convertView);
        
        int Layout { get;}

     
    }
}
