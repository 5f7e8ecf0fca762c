/*
 * Response to a FahrschuleStatus request; it adds a title, description, start and end dates, a
 * type and a course id.
 */
using System;

namespace TelreRen.Mobile.Forms.ViewDrive
{
    public class ViewDriveServerFahrschuleStatus : ViewDriveServerResponse
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime Start_date { get; set; }
        public DateTime End_date { get; set; }
        public string Type { get; set;}
        public string Edubreak_course_id { get; set; }
    }
}
