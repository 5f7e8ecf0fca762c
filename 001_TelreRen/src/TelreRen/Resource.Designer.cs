#pragma warning disable 1591

namespace TelreRen {
	
	
	/// <summary>
	///  ResourceDesigner-Klasse. Wird bei Android-Projekten verwendet, um alph. Konstanten entsprechend richtiger Ressource bereit zu stellen. 
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {

      static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
      }

      public static void UpdateIdValues() {
          global::HockeyApp.Resource.Color.hockeyapp_background_header = global::TelreRen.Resource.Color.hockeyapp_background_header;
          global::HockeyApp.Resource.Color.hockeyapp_background_light = global::TelreRen.Resource.Color.hockeyapp_background_light;
          global::HockeyApp.Resource.Color.hockeyapp_background_white = global::TelreRen.Resource.Color.hockeyapp_background_white;
          global::HockeyApp.Resource.Color.hockeyapp_button_background = global::TelreRen.Resource.Color.hockeyapp_button_background;
          global::HockeyApp.Resource.Color.hockeyapp_button_background_pressed = global::TelreRen.Resource.Color.hockeyapp_button_background_pressed;
          global::HockeyApp.Resource.Color.hockeyapp_button_background_selected = global::TelreRen.Resource.Color.hockeyapp_button_background_selected;
          global::HockeyApp.Resource.Color.hockeyapp_text_black = global::TelreRen.Resource.Color.hockeyapp_text_black;
          global::HockeyApp.Resource.Color.hockeyapp_text_light = global::TelreRen.Resource.Color.hockeyapp_text_light;
          global::HockeyApp.Resource.Color.hockeyapp_text_normal = global::TelreRen.Resource.Color.hockeyapp_text_normal;
          global::HockeyApp.Resource.Color.hockeyapp_text_white = global::TelreRen.Resource.Color.hockeyapp_text_white;
          global::HockeyApp.Resource.Drawable.hockeyapp_btn_background = global::TelreRen.Resource.Drawable.hockeyapp_btn_background;
          global::HockeyApp.Resource.Id.button_add_response = global::TelreRen.Resource.Id.button_add_response;
          global::HockeyApp.Resource.Id.button_attachment = global::TelreRen.Resource.Id.button_attachment;
          global::HockeyApp.Resource.Id.button_login = global::TelreRen.Resource.Id.button_login;
          global::HockeyApp.Resource.Id.button_refresh = global::TelreRen.Resource.Id.button_refresh;
          global::HockeyApp.Resource.Id.button_send = global::TelreRen.Resource.Id.button_send;
          global::HockeyApp.Resource.Id.button_update = global::TelreRen.Resource.Id.button_update;
          global::HockeyApp.Resource.Id.input_email = global::TelreRen.Resource.Id.input_email;
          global::HockeyApp.Resource.Id.input_message = global::TelreRen.Resource.Id.input_message;
          global::HockeyApp.Resource.Id.input_name = global::TelreRen.Resource.Id.input_name;
          global::HockeyApp.Resource.Id.input_password = global::TelreRen.Resource.Id.input_password;
          global::HockeyApp.Resource.Id.input_subject = global::TelreRen.Resource.Id.input_subject;
          global::HockeyApp.Resource.Id.label_author = global::TelreRen.Resource.Id.label_author;
          global::HockeyApp.Resource.Id.label_date = global::TelreRen.Resource.Id.label_date;
          global::HockeyApp.Resource.Id.label_last_updated = global::TelreRen.Resource.Id.label_last_updated;
          global::HockeyApp.Resource.Id.label_message = global::TelreRen.Resource.Id.label_message;
          global::HockeyApp.Resource.Id.label_text = global::TelreRen.Resource.Id.label_text;
          global::HockeyApp.Resource.Id.label_title = global::TelreRen.Resource.Id.label_title;
          global::HockeyApp.Resource.Id.label_version = global::TelreRen.Resource.Id.label_version;
          global::HockeyApp.Resource.Id.list_attachments = global::TelreRen.Resource.Id.list_attachments;
          global::HockeyApp.Resource.Id.list_feedback_messages = global::TelreRen.Resource.Id.list_feedback_messages;
          global::HockeyApp.Resource.Id.text_headline = global::TelreRen.Resource.Id.text_headline;
          global::HockeyApp.Resource.Id.view_header = global::TelreRen.Resource.Id.view_header;
          global::HockeyApp.Resource.Id.web_update_details = global::TelreRen.Resource.Id.web_update_details;
          global::HockeyApp.Resource.Id.wrapper_attachments = global::TelreRen.Resource.Id.wrapper_attachments;
          global::HockeyApp.Resource.Id.wrapper_feedback = global::TelreRen.Resource.Id.wrapper_feedback;
          global::HockeyApp.Resource.Id.wrapper_feedback_scroll = global::TelreRen.Resource.Id.wrapper_feedback_scroll;
          global::HockeyApp.Resource.Id.wrapper_messages = global::TelreRen.Resource.Id.wrapper_messages;
          global::HockeyApp.Resource.Id.wrapper_messages_buttons = global::TelreRen.Resource.Id.wrapper_messages_buttons;
          global::HockeyApp.Resource.Layout.hockeyapp_activity_expiry_info = global::TelreRen.Resource.Layout.hockeyapp_activity_expiry_info;
          global::HockeyApp.Resource.Layout.hockeyapp_activity_feedback = global::TelreRen.Resource.Layout.hockeyapp_activity_feedback;
          global::HockeyApp.Resource.Layout.hockeyapp_activity_login = global::TelreRen.Resource.Layout.hockeyapp_activity_login;
          global::HockeyApp.Resource.Layout.hockeyapp_fragment_update = global::TelreRen.Resource.Layout.hockeyapp_fragment_update;
          global::HockeyApp.Resource.Layout.hockeyapp_view_feedback_message = global::TelreRen.Resource.Layout.hockeyapp_view_feedback_message;
          global::HockeyApp.Resource.String.hockeyapp_crash_dialog_app_name_fallback = global::TelreRen.Resource.String.hockeyapp_crash_dialog_app_name_fallback;
          global::HockeyApp.Resource.String.hockeyapp_crash_dialog_message = global::TelreRen.Resource.String.hockeyapp_crash_dialog_message;
          global::HockeyApp.Resource.String.hockeyapp_crash_dialog_negative_button = global::TelreRen.Resource.String.hockeyapp_crash_dialog_negative_button;
          global::HockeyApp.Resource.String.hockeyapp_crash_dialog_neutral_button = global::TelreRen.Resource.String.hockeyapp_crash_dialog_neutral_button;
          global::HockeyApp.Resource.String.hockeyapp_crash_dialog_positive_button = global::TelreRen.Resource.String.hockeyapp_crash_dialog_positive_button;
          global::HockeyApp.Resource.String.hockeyapp_crash_dialog_title = global::TelreRen.Resource.String.hockeyapp_crash_dialog_title;
          global::HockeyApp.Resource.String.hockeyapp_dialog_error_message = global::TelreRen.Resource.String.hockeyapp_dialog_error_message;
          global::HockeyApp.Resource.String.hockeyapp_dialog_error_title = global::TelreRen.Resource.String.hockeyapp_dialog_error_title;
          global::HockeyApp.Resource.String.hockeyapp_dialog_positive_button = global::TelreRen.Resource.String.hockeyapp_dialog_positive_button;
          global::HockeyApp.Resource.String.hockeyapp_download_failed_dialog_message = global::TelreRen.Resource.String.hockeyapp_download_failed_dialog_message;
          global::HockeyApp.Resource.String.hockeyapp_download_failed_dialog_negative_button = global::TelreRen.Resource.String.hockeyapp_download_failed_dialog_negative_button;
          global::HockeyApp.Resource.String.hockeyapp_download_failed_dialog_positive_button = global::TelreRen.Resource.String.hockeyapp_download_failed_dialog_positive_button;
          global::HockeyApp.Resource.String.hockeyapp_download_failed_dialog_title = global::TelreRen.Resource.String.hockeyapp_download_failed_dialog_title;
          global::HockeyApp.Resource.String.hockeyapp_error_install_form_unknown_sources_disabled = global::TelreRen.Resource.String.hockeyapp_error_install_form_unknown_sources_disabled;
          global::HockeyApp.Resource.String.hockeyapp_error_no_external_storage_permission = global::TelreRen.Resource.String.hockeyapp_error_no_external_storage_permission;
          global::HockeyApp.Resource.String.hockeyapp_error_no_network_message = global::TelreRen.Resource.String.hockeyapp_error_no_network_message;
          global::HockeyApp.Resource.String.hockeyapp_expiry_info_text = global::TelreRen.Resource.String.hockeyapp_expiry_info_text;
          global::HockeyApp.Resource.String.hockeyapp_expiry_info_title = global::TelreRen.Resource.String.hockeyapp_expiry_info_title;
          global::HockeyApp.Resource.String.hockeyapp_feedback_attach_file = global::TelreRen.Resource.String.hockeyapp_feedback_attach_file;
          global::HockeyApp.Resource.String.hockeyapp_feedback_attach_picture = global::TelreRen.Resource.String.hockeyapp_feedback_attach_picture;
          global::HockeyApp.Resource.String.hockeyapp_feedback_attachment_added = global::TelreRen.Resource.String.hockeyapp_feedback_attachment_added;
          global::HockeyApp.Resource.String.hockeyapp_feedback_attachment_button_text = global::TelreRen.Resource.String.hockeyapp_feedback_attachment_button_text;
          global::HockeyApp.Resource.String.hockeyapp_feedback_attachment_error = global::TelreRen.Resource.String.hockeyapp_feedback_attachment_error;
          global::HockeyApp.Resource.String.hockeyapp_feedback_attachment_loading = global::TelreRen.Resource.String.hockeyapp_feedback_attachment_loading;
          global::HockeyApp.Resource.String.hockeyapp_feedback_attachment_remove_description = global::TelreRen.Resource.String.hockeyapp_feedback_attachment_remove_description;
          global::HockeyApp.Resource.String.hockeyapp_feedback_attachment_removed = global::TelreRen.Resource.String.hockeyapp_feedback_attachment_removed;
          global::HockeyApp.Resource.String.hockeyapp_feedback_email_hint = global::TelreRen.Resource.String.hockeyapp_feedback_email_hint;
          global::HockeyApp.Resource.String.hockeyapp_feedback_email_hint_required = global::TelreRen.Resource.String.hockeyapp_feedback_email_hint_required;
          global::HockeyApp.Resource.String.hockeyapp_feedback_fetching_feedback_text = global::TelreRen.Resource.String.hockeyapp_feedback_fetching_feedback_text;
          global::HockeyApp.Resource.String.hockeyapp_feedback_last_updated_text = global::TelreRen.Resource.String.hockeyapp_feedback_last_updated_text;
          global::HockeyApp.Resource.String.hockeyapp_feedback_max_attachments_allowed = global::TelreRen.Resource.String.hockeyapp_feedback_max_attachments_allowed;
          global::HockeyApp.Resource.String.hockeyapp_feedback_message_hint = global::TelreRen.Resource.String.hockeyapp_feedback_message_hint;
          global::HockeyApp.Resource.String.hockeyapp_feedback_message_hint_required = global::TelreRen.Resource.String.hockeyapp_feedback_message_hint_required;
          global::HockeyApp.Resource.String.hockeyapp_feedback_name_hint = global::TelreRen.Resource.String.hockeyapp_feedback_name_hint;
          global::HockeyApp.Resource.String.hockeyapp_feedback_name_hint_required = global::TelreRen.Resource.String.hockeyapp_feedback_name_hint_required;
          global::HockeyApp.Resource.String.hockeyapp_feedback_new_answer_notification_message = global::TelreRen.Resource.String.hockeyapp_feedback_new_answer_notification_message;
          global::HockeyApp.Resource.String.hockeyapp_feedback_notification_channel = global::TelreRen.Resource.String.hockeyapp_feedback_notification_channel;
          global::HockeyApp.Resource.String.hockeyapp_feedback_notification_title = global::TelreRen.Resource.String.hockeyapp_feedback_notification_title;
          global::HockeyApp.Resource.String.hockeyapp_feedback_refresh_button_text = global::TelreRen.Resource.String.hockeyapp_feedback_refresh_button_text;
          global::HockeyApp.Resource.String.hockeyapp_feedback_response_button_text = global::TelreRen.Resource.String.hockeyapp_feedback_response_button_text;
          global::HockeyApp.Resource.String.hockeyapp_feedback_screenshot_fail = global::TelreRen.Resource.String.hockeyapp_feedback_screenshot_fail;
          global::HockeyApp.Resource.String.hockeyapp_feedback_screenshot_notification_message = global::TelreRen.Resource.String.hockeyapp_feedback_screenshot_notification_message;
          global::HockeyApp.Resource.String.hockeyapp_feedback_select_file = global::TelreRen.Resource.String.hockeyapp_feedback_select_file;
          global::HockeyApp.Resource.String.hockeyapp_feedback_select_picture = global::TelreRen.Resource.String.hockeyapp_feedback_select_picture;
          global::HockeyApp.Resource.String.hockeyapp_feedback_send_button_text = global::TelreRen.Resource.String.hockeyapp_feedback_send_button_text;
          global::HockeyApp.Resource.String.hockeyapp_feedback_send_generic_error = global::TelreRen.Resource.String.hockeyapp_feedback_send_generic_error;
          global::HockeyApp.Resource.String.hockeyapp_feedback_send_network_error = global::TelreRen.Resource.String.hockeyapp_feedback_send_network_error;
          global::HockeyApp.Resource.String.hockeyapp_feedback_sending_feedback_text = global::TelreRen.Resource.String.hockeyapp_feedback_sending_feedback_text;
          global::HockeyApp.Resource.String.hockeyapp_feedback_sent_toast = global::TelreRen.Resource.String.hockeyapp_feedback_sent_toast;
          global::HockeyApp.Resource.String.hockeyapp_feedback_subject_hint = global::TelreRen.Resource.String.hockeyapp_feedback_subject_hint;
          global::HockeyApp.Resource.String.hockeyapp_feedback_subject_hint_required = global::TelreRen.Resource.String.hockeyapp_feedback_subject_hint_required;
          global::HockeyApp.Resource.String.hockeyapp_feedback_title = global::TelreRen.Resource.String.hockeyapp_feedback_title;
          global::HockeyApp.Resource.String.hockeyapp_feedback_validate_email_empty = global::TelreRen.Resource.String.hockeyapp_feedback_validate_email_empty;
          global::HockeyApp.Resource.String.hockeyapp_feedback_validate_email_error = global::TelreRen.Resource.String.hockeyapp_feedback_validate_email_error;
          global::HockeyApp.Resource.String.hockeyapp_feedback_validate_name_error = global::TelreRen.Resource.String.hockeyapp_feedback_validate_name_error;
          global::HockeyApp.Resource.String.hockeyapp_feedback_validate_subject_error = global::TelreRen.Resource.String.hockeyapp_feedback_validate_subject_error;
          global::HockeyApp.Resource.String.hockeyapp_feedback_validate_text_error = global::TelreRen.Resource.String.hockeyapp_feedback_validate_text_error;
          global::HockeyApp.Resource.String.hockeyapp_login_email_hint_required = global::TelreRen.Resource.String.hockeyapp_login_email_hint_required;
          global::HockeyApp.Resource.String.hockeyapp_login_headline_text = global::TelreRen.Resource.String.hockeyapp_login_headline_text;
          global::HockeyApp.Resource.String.hockeyapp_login_headline_text_email_only = global::TelreRen.Resource.String.hockeyapp_login_headline_text_email_only;
          global::HockeyApp.Resource.String.hockeyapp_login_login_button_text = global::TelreRen.Resource.String.hockeyapp_login_login_button_text;
          global::HockeyApp.Resource.String.hockeyapp_login_missing_credentials_toast = global::TelreRen.Resource.String.hockeyapp_login_missing_credentials_toast;
          global::HockeyApp.Resource.String.hockeyapp_login_password_hint_required = global::TelreRen.Resource.String.hockeyapp_login_password_hint_required;
          global::HockeyApp.Resource.String.hockeyapp_paint_dialog_message = global::TelreRen.Resource.String.hockeyapp_paint_dialog_message;
          global::HockeyApp.Resource.String.hockeyapp_paint_dialog_negative_button = global::TelreRen.Resource.String.hockeyapp_paint_dialog_negative_button;
          global::HockeyApp.Resource.String.hockeyapp_paint_dialog_neutral_button = global::TelreRen.Resource.String.hockeyapp_paint_dialog_neutral_button;
          global::HockeyApp.Resource.String.hockeyapp_paint_dialog_positive_button = global::TelreRen.Resource.String.hockeyapp_paint_dialog_positive_button;
          global::HockeyApp.Resource.String.hockeyapp_paint_indicator_toast = global::TelreRen.Resource.String.hockeyapp_paint_indicator_toast;
          global::HockeyApp.Resource.String.hockeyapp_paint_menu_clear = global::TelreRen.Resource.String.hockeyapp_paint_menu_clear;
          global::HockeyApp.Resource.String.hockeyapp_paint_menu_save = global::TelreRen.Resource.String.hockeyapp_paint_menu_save;
          global::HockeyApp.Resource.String.hockeyapp_paint_menu_undo = global::TelreRen.Resource.String.hockeyapp_paint_menu_undo;
          global::HockeyApp.Resource.String.hockeyapp_update_already_installed = global::TelreRen.Resource.String.hockeyapp_update_already_installed;
          global::HockeyApp.Resource.String.hockeyapp_update_button = global::TelreRen.Resource.String.hockeyapp_update_button;
          global::HockeyApp.Resource.String.hockeyapp_update_dialog_message = global::TelreRen.Resource.String.hockeyapp_update_dialog_message;
          global::HockeyApp.Resource.String.hockeyapp_update_dialog_negative_button = global::TelreRen.Resource.String.hockeyapp_update_dialog_negative_button;
          global::HockeyApp.Resource.String.hockeyapp_update_dialog_positive_button = global::TelreRen.Resource.String.hockeyapp_update_dialog_positive_button;
          global::HockeyApp.Resource.String.hockeyapp_update_dialog_title = global::TelreRen.Resource.String.hockeyapp_update_dialog_title;
          global::HockeyApp.Resource.String.hockeyapp_update_loading = global::TelreRen.Resource.String.hockeyapp_update_loading;
          global::HockeyApp.Resource.String.hockeyapp_update_mandatory_toast = global::TelreRen.Resource.String.hockeyapp_update_mandatory_toast;
          global::HockeyApp.Resource.String.hockeyapp_update_newest_version = global::TelreRen.Resource.String.hockeyapp_update_newest_version;
          global::HockeyApp.Resource.String.hockeyapp_update_no_info = global::TelreRen.Resource.String.hockeyapp_update_no_info;
          global::HockeyApp.Resource.String.hockeyapp_update_restore = global::TelreRen.Resource.String.hockeyapp_update_restore;
          global::HockeyApp.Resource.String.hockeyapp_update_title = global::TelreRen.Resource.String.hockeyapp_update_title;
          global::HockeyApp.Resource.String.hockeyapp_update_unknown_size = global::TelreRen.Resource.String.hockeyapp_update_unknown_size;
          global::HockeyApp.Resource.String.hockeyapp_update_version = global::TelreRen.Resource.String.hockeyapp_update_version;
          global::HockeyApp.Resource.String.hockeyapp_update_version_details_label = global::TelreRen.Resource.String.hockeyapp_update_version_details_label;
          global::HockeyApp.Resource.String.library_name = global::TelreRen.Resource.String.library_name;
          global::HockeyApp.Resource.Style.HockeyApp_ButtonStyle = global::TelreRen.Resource.Style.HockeyApp_ButtonStyle;
          global::HockeyApp.Resource.Style.HockeyApp_EditTextStyle = global::TelreRen.Resource.Style.HockeyApp_EditTextStyle;
          global::HockeyApp.Resource.Style.HockeyApp_SingleLineInputStyle = global::TelreRen.Resource.Style.HockeyApp_SingleLineInputStyle;
          global::ServiceStack.Pcl.Android.Resource.String.ApplicationName = global::TelreRen.Resource.String.ApplicationName;
          global::ServiceStack.Pcl.Android.Resource.String.Hello = global::TelreRen.Resource.String.Hello;
      }
      
      public Resource() {
      }
      
      public class Attribute {
        
        static Attribute() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        private Attribute() {
        }
      }
      
      public class Boolean {
        
        // aapt resource value: 0x7f070002
        public const int ga_autoActivityTracking = 2131165186;
        
        // aapt resource value: 0x7f070001
        public const int ga_debug = 2131165185;
        
        // aapt resource value: 0x7f070000
        public const int ga_reportUncaughtExceptions = 2131165184;
        
        static Boolean() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        private Boolean() {
        }
      }
      
      public class Color {
        
        // aapt resource value: 0x7f05000b
        public const int black = 2131034123;
        
        // aapt resource value: 0x7f05000d
        public const int grey = 2131034125;
        
        // aapt resource value: 0x7f050000
        public const int hockeyapp_background_header = 2131034112;
        
        // aapt resource value: 0x7f050001
        public const int hockeyapp_background_light = 2131034113;
        
        // aapt resource value: 0x7f050002
        public const int hockeyapp_background_white = 2131034114;
        
        // aapt resource value: 0x7f050003
        public const int hockeyapp_button_background = 2131034115;
        
        // aapt resource value: 0x7f050004
        public const int hockeyapp_button_background_pressed = 2131034116;
        
        // aapt resource value: 0x7f050005
        public const int hockeyapp_button_background_selected = 2131034117;
        
        // aapt resource value: 0x7f050006
        public const int hockeyapp_text_black = 2131034118;
        
        // aapt resource value: 0x7f050007
        public const int hockeyapp_text_light = 2131034119;
        
        // aapt resource value: 0x7f050008
        public const int hockeyapp_text_normal = 2131034120;
        
        // aapt resource value: 0x7f050009
        public const int hockeyapp_text_white = 2131034121;
        
        // aapt resource value: 0x7f05000c
        public const int lightgrey = 2131034124;
        
        // aapt resource value: 0x7f05000f
        public const int listseparator = 2131034127;
        
        // aapt resource value: 0x7f05000a
        public const int transparent = 2131034122;
        
        // aapt resource value: 0x7f05000e
        public const int white = 2131034126;
        
        static Color() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        private Color() {
        }
      }
      
      public class Drawable {
        
        // aapt resource value: 0x7f020000
        public const int A = 2130837504;
        
        // aapt resource value: 0x7f020001
        public const int A1 = 2130837505;
        
        // aapt resource value: 0x7f020002
        public const int A2 = 2130837506;
        
        // aapt resource value: 0x7f020003
        public const int Accept = 2130837507;
        
        // aapt resource value: 0x7f020004
        public const int alert_triangle_grey = 2130837508;
        
        // aapt resource value: 0x7f020005
        public const int alert_triangle_orange = 2130837509;
        
        // aapt resource value: 0x7f020006
        public const int AM = 2130837510;
        
        // aapt resource value: 0x7f020007
        public const int anfang = 2130837511;
        
        // aapt resource value: 0x7f020008
        public const int arrow = 2130837512;
        
        // aapt resource value: 0x7f020009
        public const int arrow_down = 2130837513;
        
        // aapt resource value: 0x7f02000a
        public const int arrow_up = 2130837514;
        
        // aapt resource value: 0x7f02000b
        public const int B = 2130837515;
        
        // aapt resource value: 0x7f02000c
        public const int btn_check = 2130837516;
        
        // aapt resource value: 0x7f02000d
        public const int btn_check_off = 2130837517;
        
        // aapt resource value: 0x7f02000e
        public const int btn_check_off_disable = 2130837518;
        
        // aapt resource value: 0x7f02000f
        public const int btn_check_off_disable_focused = 2130837519;
        
        // aapt resource value: 0x7f020010
        public const int btn_check_off_pressed = 2130837520;
        
        // aapt resource value: 0x7f020011
        public const int btn_check_off_selected = 2130837521;
        
        // aapt resource value: 0x7f020012
        public const int btn_check_on = 2130837522;
        
        // aapt resource value: 0x7f020013
        public const int btn_check_on_disable = 2130837523;
        
        // aapt resource value: 0x7f020014
        public const int btn_check_on_disable_focused = 2130837524;
        
        // aapt resource value: 0x7f020015
        public const int btn_check_on_pressed = 2130837525;
        
        // aapt resource value: 0x7f020016
        public const int btn_check_on_selected = 2130837526;
        
        // aapt resource value: 0x7f020017
        public const int C = 2130837527;
        
        // aapt resource value: 0x7f020018
        public const int C1 = 2130837528;
        
        // aapt resource value: 0x7f020019
        public const int CE = 2130837529;
        
        // aapt resource value: 0x7f02001a
        public const int D = 2130837530;
        
        // aapt resource value: 0x7f02001b
        public const int D1 = 2130837531;
        
        // aapt resource value: 0x7f02001c
        public const int excluded = 2130837532;
        
        // aapt resource value: 0x7f02001d
        public const int googleplay = 2130837533;
        
        // aapt resource value: 0x7f02001e
        public const int hintergrund = 2130837534;
        
        // aapt resource value: 0x7f02001f
        public const int hockeyapp_btn_background = 2130837535;
        
        // aapt resource value: 0x7f020020
        public const int hook = 2130837536;
        
        // aapt resource value: 0x7f020021
        public const int icon = 2130837537;
        
        // aapt resource value: 0x7f020022
        public const int info22 = 2130837538;
        
        // aapt resource value: 0x7f020023
        public const int L = 2130837539;
        
        // aapt resource value: 0x7f020024
        public const int logo360 = 2130837540;
        
        // aapt resource value: 0x7f020025
        public const int M = 2130837541;
        
        // aapt resource value: 0x7f020026
        public const int Mofa = 2130837542;
        
        // aapt resource value: 0x7f020027
        public const int ni0005 = 2130837543;
        
        // aapt resource value: 0x7f020028
        public const int S = 2130837544;
        
        // aapt resource value: 0x7f020029
        public const int SimulationFragenMarkiertAndGreen = 2130837545;
        
        // aapt resource value: 0x7f02002a
        public const int SimulationFragenMarkiertAndWhite = 2130837546;
        
        // aapt resource value: 0x7f02002b
        public const int SimulationFragenMenuElementGreen = 2130837547;
        
        // aapt resource value: 0x7f02002c
        public const int SimulationFragenMenuElementWhite = 2130837548;
        
        // aapt resource value: 0x7f02002d
        public const int speaker = 2130837549;
        
        // aapt resource value: 0x7f02002e
        public const int speaker2 = 2130837550;
        
        // aapt resource value: 0x7f02002f
        public const int start360 = 2130837551;
        
        // aapt resource value: 0x7f020030
        public const int T = 2130837552;
        
        // aapt resource value: 0x7f020031
        public const int triangle = 2130837553;
        
        // aapt resource value: 0x7f020032
        public const int WhiteArrow = 2130837554;
        public const int BusD = 2130837555;
        public const int BusD1 = 2130837556;
        public const int Cmdcheckmark_off = 2130837557;
        public const int EngeToLkwFuhren = 2130837558;
        public const int LkwC = 2130837559;
        public const int LkwC1 = 2130837560;
        public const int LkwCE = 2130837561;
        public const int MotorradA = 2130837562;
        public const int MotorradA2 = 2130837563;
        public const int MotorradAM = 2130837564;
        public const int Pfeilnach = 2130837565;
        public const int Pkw = 2130837566;
        public const int Schlepper = 2130837567;
        public const int ZugkraftfahrzeugeFahren = 2130837568;
        public const int arrowRight = 2130837569;
        public const int audio_lock = 2130837570;
        public const int checkboxkreis = 2130837571;
        public const int customcheckbox = 2130837572;
        public const int enlarge_reduce_width = 2130837573;
        public const int entypesperrenpfeil = 2130837574;
        public const int entypespfeil = 2130837575;
        public const int favourites = 2130837576;
        public const int favouritesemtpy = 2130837577;
        public const int fragenrundgruen = 2130837578;
        public const int fragenrundgruenr = 2130837579;
        public const int fragenrundschwarz = 2130837580;
        public const int fragenrundschwarzr = 2130837581;
        public const int ic_favorite = 2130837582;
        public const int ic_menu_done = 2130837583;
        public const int ic_no_favorite = 2130837584;
        public const int ic_speaker = 2130837585;
        public const int ic_speaker_off = 2130837586;
        public const int item_check = 2130837587;
        public const int list_arrow_white = 2130837588;
        public const int test_simulation_checkbox = 2130837589;
        public const int top_bar_fav_teilen_markiert = 2130837590;
        public const int top_bar_fav_teilen_normal = 2130837591;
        public const int volumeoff = 2130837592;
        public const int volumeon = 2130837593;
        
        static Drawable() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        private Drawable() {
        }
      }
      
      public class Id {
        
        // aapt resource value: 0x7f090003
        public const int ArabischWeiterleitungButton = 2131296259;
        
        // aapt resource value: 0x7f090044
        public const int IconLeft = 2131296324;
        
        // aapt resource value: 0x7f090043
        public const int IconRight = 2131296323;
        
        // aapt resource value: 0x7f09004c
        public const int Text = 2131296332;
        
        // aapt resource value: 0x7f090045
        public const int Text1 = 2131296325;
        
        // aapt resource value: 0x7f090001
        public const int TextImpressum = 2131296257;
        
        // aapt resource value: 0x7f090005
        public const int Title = 2131296261;
        
        // aapt resource value: 0x7f090006
        public const int arrowicon = 2131296262;
        
        // aapt resource value: 0x7f090034
        public const int button_add_response = 2131296308;
        
        // aapt resource value: 0x7f09002f
        public const int button_attachment = 2131296303;
        
        // aapt resource value: 0x7f090039
        public const int button_login = 2131296313;
        
        // aapt resource value: 0x7f090035
        public const int button_refresh = 2131296309;
        
        // aapt resource value: 0x7f090030
        public const int button_send = 2131296304;
        
        // aapt resource value: 0x7f09003d
        public const int button_update = 2131296317;
        
        // aapt resource value: 0x7f09004a
        public const int checkicon = 2131296330;
        
        // aapt resource value: 0x7f090007
        public const int content = 2131296263;
        
        // aapt resource value: 0x7f09001c
        public const int filmstartenbutton = 2131296284;
        
        // aapt resource value: 0x7f090008
        public const int frage_bild_bildview = 2131296264;
        
        // aapt resource value: 0x7f090055
        public const int frage_video_videoview = 2131296341;
        
        // aapt resource value: 0x7f090010
        public const int fragen_abbrechen_button = 2131296272;
        
        // aapt resource value: 0x7f09001a
        public const int fragen_bild = 2131296282;
        
        // aapt resource value: 0x7f090019
        public const int fragen_bildrelativelayout = 2131296281;
        
        // aapt resource value: 0x7f09001b
        public const int fragen_bildunterschrift = 2131296283;
        
        // aapt resource value: 0x7f09000f
        public const int fragen_bottomlayout = 2131296271;
        
        // aapt resource value: 0x7f090020
        public const int fragen_first_antwort_layout = 2131296288;
        
        // aapt resource value: 0x7f090023
        public const int fragen_fourth_antwort_layout = 2131296291;
        
        // aapt resource value: 0x7f09000d
        public const int fragen_fragenummer = 2131296269;
        
        // aapt resource value: 0x7f090018
        public const int fragen_fragetext = 2131296280;
        
        // aapt resource value: 0x7f090015
        public const int fragen_info = 2131296277;
        
        // aapt resource value: 0x7f090026
        public const int fragen_info_back_button = 2131296294;
        
        // aapt resource value: 0x7f090025
        public const int fragen_info_bottomlayout = 2131296293;
        
        // aapt resource value: 0x7f090024
        public const int fragen_info_text = 2131296292;
        
        // aapt resource value: 0x7f090013
        public const int fragen_loesung = 2131296275;
        
        // aapt resource value: 0x7f090014
        public const int fragen_markieren_button = 2131296276;
        
        // aapt resource value: 0x7f09000b
        public const int fragen_position = 2131296267;
        
        // aapt resource value: 0x7f09000c
        public const int fragen_punkte = 2131296268;
        
        // aapt resource value: 0x7f090021
        public const int fragen_second_antwort_layout = 2131296289;
        
        // aapt resource value: 0x7f090022
        public const int fragen_third_antwort_layout = 2131296290;
        
        // aapt resource value: 0x7f09000e
        public const int fragen_title = 2131296270;
        
        // aapt resource value: 0x7f09000a
        public const int fragen_toplayout = 2131296266;
        
        // aapt resource value: 0x7f090017
        public const int fragen_view = 2131296279;
        
        // aapt resource value: 0x7f09001f
        public const int fragen_vorantworttext = 2131296287;
        
        // aapt resource value: 0x7f090011
        public const int fragen_weiter_button = 2131296273;
        
        // aapt resource value: 0x7f090012
        public const int fragen_zurueck_button = 2131296274;
        
        // aapt resource value: 0x7f090053
        public const int greyline = 2131296339;
        
        // aapt resource value: 0x7f090071
        public const int image = 2131296369;
        
        // aapt resource value: 0x7f09002b
        public const int input_email = 2131296299;
        
        // aapt resource value: 0x7f09002d
        public const int input_message = 2131296301;
        
        // aapt resource value: 0x7f09002a
        public const int input_name = 2131296298;
        
        // aapt resource value: 0x7f090038
        public const int input_password = 2131296312;
        
        // aapt resource value: 0x7f09002c
        public const int input_subject = 2131296300;
        
        // aapt resource value: 0x7f09003f
        public const int label_author = 2131296319;
        
        // aapt resource value: 0x7f090040
        public const int label_date = 2131296320;
        
        // aapt resource value: 0x7f090032
        public const int label_last_updated = 2131296306;
        
        // aapt resource value: 0x7f090027
        public const int label_message = 2131296295;
        
        // aapt resource value: 0x7f090041
        public const int label_text = 2131296321;
        
        // aapt resource value: 0x7f09003b
        public const int label_title = 2131296315;
        
        // aapt resource value: 0x7f09003c
        public const int label_version = 2131296316;
        
        // aapt resource value: 0x7f090004
        public const int layout = 2131296260;
        
        // aapt resource value: 0x7f090048
        public const int leftText = 2131296328;
        
        // aapt resource value: 0x7f09004e
        public const int leftpadding = 2131296334;
        
        // aapt resource value: 0x7f09004d
        public const int lefttext = 2131296333;
        
        // aapt resource value: 0x7f090052
        public const int line = 2131296338;
        
        // aapt resource value: 0x7f090054
        public const int listTextView = 2131296340;
        
        // aapt resource value: 0x7f090042
        public const int list_attachments = 2131296322;
        
        // aapt resource value: 0x7f090036
        public const int list_feedback_messages = 2131296310;
        
        // aapt resource value: 0x7f090046
        public const int list_header_title = 2131296326;
        
        // aapt resource value: 0x7f090047
        public const int list_item_title = 2131296327;
        
        // aapt resource value: 0x7f090072
        public const int listview = 2131296370;
        
        // aapt resource value: 0x7f090009
        public const int mainlayout = 2131296265;
        
        // aapt resource value: 0x7f09004f
        public const int middlepadding = 2131296335;
        
        // aapt resource value: 0x7f090050
        public const int percent = 2131296336;
        
        // aapt resource value: 0x7f090002
        public const int playstorebutton = 2131296258;
        
        // aapt resource value: 0x7f090049
        public const int rightText = 2131296329;
        
        // aapt resource value: 0x7f090051
        public const int rightpadding = 2131296337;
        
        // aapt resource value: 0x7f09004b
        public const int righttext = 2131296331;
        
        // aapt resource value: 0x7f090065
        public const int simulation_abbrechen = 2131296357;
        
        // aapt resource value: 0x7f090068
        public const int simulation_abgeben_button = 2131296360;
        
        // aapt resource value: 0x7f090062
        public const int simulation_beenden_text1 = 2131296354;
        
        // aapt resource value: 0x7f090063
        public const int simulation_beenden_text2 = 2131296355;
        
        // aapt resource value: 0x7f090064
        public const int simulation_beenden_text3 = 2131296356;
        
        // aapt resource value: 0x7f090066
        public const int simulation_bewerten = 2131296358;
        
        // aapt resource value: 0x7f09005c
        public const int simulation_bild = 2131296348;
        
        // aapt resource value: 0x7f09005d
        public const int simulation_bildunterschrift = 2131296349;
        
        // aapt resource value: 0x7f090061
        public const int simulation_bottomlayout = 2131296353;
        
        // aapt resource value: 0x7f09006e
        public const int simulation_down = 2131296366;
        
        // aapt resource value: 0x7f09005e
        public const int simulation_first_antwort_layout = 2131296350;
        
        // aapt resource value: 0x7f090067
        public const int simulation_fortsetzen = 2131296359;
        
        // aapt resource value: 0x7f09006d
        public const int simulation_fragenklassenliste = 2131296365;
        
        // aapt resource value: 0x7f090070
        public const int simulation_fragenliste = 2131296368;
        
        // aapt resource value: 0x7f09006c
        public const int simulation_fragenmenulayout = 2131296364;
        
        // aapt resource value: 0x7f090059
        public const int simulation_fragenummer = 2131296345;
        
        // aapt resource value: 0x7f09005b
        public const int simulation_fragetext = 2131296347;
        
        // aapt resource value: 0x7f09006b
        public const int simulation_markieren_button = 2131296363;
        
        // aapt resource value: 0x7f090057
        public const int simulation_position = 2131296343;
        
        // aapt resource value: 0x7f090058
        public const int simulation_punkte = 2131296344;
        
        // aapt resource value: 0x7f09006f
        public const int simulation_scroll = 2131296367;
        
        // aapt resource value: 0x7f09005f
        public const int simulation_second_antwort_layout = 2131296351;
        
        // aapt resource value: 0x7f090060
        public const int simulation_third_antwort_layout = 2131296352;
        
        // aapt resource value: 0x7f090056
        public const int simulation_toplayout = 2131296342;
        
        // aapt resource value: 0x7f090069
        public const int simulation_up = 2131296361;
        
        // aapt resource value: 0x7f09005a
        public const int simulation_view = 2131296346;
        
        // aapt resource value: 0x7f09006a
        public const int simulation_weiter = 2131296362;
        
        // aapt resource value: 0x7f090016
        public const int speaker = 2131296278;
        
        // aapt resource value: 0x7f090000
        public const int text = 2131296256;
        
        // aapt resource value: 0x7f090037
        public const int text_headline = 2131296311;
        
        // aapt resource value: 0x7f09001e
        public const int videofragetext = 2131296286;
        
        // aapt resource value: 0x7f09003a
        public const int view_header = 2131296314;
        
        // aapt resource value: 0x7f09003e
        public const int web_update_details = 2131296318;
        
        // aapt resource value: 0x7f09002e
        public const int wrapper_attachments = 2131296302;
        
        // aapt resource value: 0x7f090029
        public const int wrapper_feedback = 2131296297;
        
        // aapt resource value: 0x7f090028
        public const int wrapper_feedback_scroll = 2131296296;
        
        // aapt resource value: 0x7f090031
        public const int wrapper_messages = 2131296305;
        
        // aapt resource value: 0x7f090033
        public const int wrapper_messages_buttons = 2131296307;
        
        // aapt resource value: 0x7f09001d
        public const int zuraufgabenstellungbutton = 2131296285;
        public const int ArabischwarnungOKButton = 2131296371;
        public const int TextView01 = 2131296372;
        public const int abbildung = 2131296373;
        public const int abgebenbutton = 2131296374;
        public const int antwort1layout = 2131296375;
        public const int antwort2layout = 2131296376;
        public const int antwort3layout = 2131296377;
        public const int antwort4layout = 2131296378;
        public const int arrowimg = 2131296379;
        public const int astv_title = 2131296380;
        public const int backbutton = 2131296381;
        public const int background = 2131296382;
        public const int bildrelativelayout = 2131296383;
        public const int bildunterschrift = 2131296384;
        public const int bottomlayout = 2131296385;
        public const int btnSpeaker = 2131296386;
        public const int cancelbutton = 2131296387;
        public const int downbutton = 2131296388;
        public const int filmstartbutton = 2131296389;
        public const int fragebild = 2131296390;
        public const int fragenbutton = 2131296391;
        public const int fragenklassenlistelayout = 2131296392;
        public const int fragenlistelayout = 2131296393;
        public const int fragenummer = 2131296394;
        public const int frageposition = 2131296395;
        public const int fragepunkte = 2131296396;
        public const int fragetext = 2131296397;
        public const int fragospannertitle = 2131296398;
        public const int header_text = 2131296399;
        public const int headercellplaintext = 2131296400;
        public const int headertext = 2131296401;
        public const int heading = 2131296402;
        public const int horizontolscrollview = 2131296403;
        public const int hugetextview = 2131296404;
        public const int imageView = 2131296405;
        public const int imageViewUebersicht = 2131296406;
        public const int imagerelativelayout = 2131296407;
        public const int img = 2131296408;
        public const int impressumtext = 2131296409;
        public const int infobtn = 2131296410;
        public const int infotext = 2131296411;
        public const int iosupdateimage = 2131296412;
        public const int itemLayout = 2131296413;
        public const int item_content = 2131296414;
        public const int item_image = 2131296415;
        public const int item_image_right = 2131296416;
        public const int item_rightText = 2131296417;
        public const int item_text = 2131296418;
        public const int item_title = 2131296419;
        public const int lefttextview = 2131296420;
        public const int lösungsbutton = 2131296421;
        public const int markierenbtn = 2131296422;
        public const int markierenbutton = 2131296423;
        public const int mylist = 2131296424;
        public const int mylistcheckedimage = 2131296425;
        public const int mylistsaldolefttext = 2131296426;
        public const int mylisttextarrowarrow = 2131296427;
        public const int mylisttextarrowcolor = 2131296428;
        public const int mylisttextarrowlayout = 2131296429;
        public const int mylisttextarrowlefttext = 2131296430;
        public const int mylisttextarrowoverlay = 2131296431;
        public const int mylisttextarrowrighttext = 2131296432;
        public const int mylisttextarrowsubcontent = 2131296433;
        public const int nextbutton = 2131296434;
        public const int percenttext = 2131296435;
        public const int preftext = 2131296436;
        public const int relativeLayout1 = 2131296437;
        public const int relativeLayout2 = 2131296438;
        public const int rigthtextview = 2131296439;
        public const int simpletextlayout = 2131296440;
        public const int tabPhone = 2131296441;
        public const int tableHeaderTextView = 2131296442;
        public const int test_simulation_frage_antwort1 = 2131296443;
        public const int test_simulation_frage_antwort1_header = 2131296444;
        public const int test_simulation_frage_antwort2 = 2131296445;
        public const int test_simulation_frage_antwort3 = 2131296446;
        public const int test_simulation_frage_bottom = 2131296447;
        public const int test_simulation_frage_cancelbutton = 2131296448;
        public const int test_simulation_frage_fragetext = 2131296449;
        public const int test_simulation_frage_info_button = 2131296450;
        public const int test_simulation_frage_markieren_button = 2131296451;
        public const int test_simulation_frage_number = 2131296452;
        public const int test_simulation_frage_points = 2131296453;
        public const int test_simulation_frage_position = 2131296454;
        public const int test_simulation_frage_question = 2131296455;
        public const int test_simulation_frage_question_title = 2131296456;
        public const int test_simulation_frage_top = 2131296457;
        public const int test_simulation_realtive = 2131296458;
        public const int text1 = 2131296459;
        public const int text2 = 2131296460;
        public const int textView1 = 2131296461;
        public const int text_arabischwarnung = 2131296462;
        public const int text_arabischwarnung_body = 2131296463;
        public const int textmain = 2131296464;
        public const int title = 2131296465;
        public const int titleText = 2131296466;
        public const int topic = 2131296467;
        public const int toplayout = 2131296468;
        public const int txtShadow = 2131296469;
        public const int videoView1 = 2131296470;
        public const int vorantworttext = 2131296471;
        public const int weiterbutton = 2131296472;
        public const int zuraufgabebutton = 2131296473;
        public const int zurueck = 2131296474;
        
        static Id() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        private Id() {
        }
      }
      
      public class Integer {
        
        // aapt resource value: 0x7f080000
        public const int ga_dispatchPeriod = 2131230720;
        
        static Integer() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        private Integer() {
        }
      }
      
      public class Layout {
        
        // aapt resource value: 0x7f030000
        public const int ArabischWeiterleitung = 2130903040;
        
        // aapt resource value: 0x7f030001
        public const int ColoredMenuArrowRow = 2130903041;
        
        // aapt resource value: 0x7f030002
        public const int Einstellungen2 = 2130903042;
        
        // aapt resource value: 0x7f030003
        public const int FrageBildActivity = 2130903043;
        
        // aapt resource value: 0x7f030004
        public const int Fragen = 2130903044;
        
        // aapt resource value: 0x7f030005
        public const int fragen_edittext = 2130903045;
        
        // aapt resource value: 0x7f030006
        public const int FragenInfoActivity = 2130903046;
        
        // aapt resource value: 0x7f030007
        public const int hockeyapp_activity_expiry_info = 2130903047;
        
        // aapt resource value: 0x7f030008
        public const int hockeyapp_activity_feedback = 2130903048;
        
        // aapt resource value: 0x7f030009
        public const int hockeyapp_activity_login = 2130903049;
        
        // aapt resource value: 0x7f03000a
        public const int hockeyapp_fragment_update = 2130903050;
        
        // aapt resource value: 0x7f03000b
        public const int hockeyapp_view_feedback_message = 2130903051;
        
        // aapt resource value: 0x7f03000c
        public const int ImageTextImageItem = 2130903052;
        
        // aapt resource value: 0x7f03000d
        public const int Impressumlayout = 2130903053;
        
        // aapt resource value: 0x7f03000e
        public const int Klassen = 2130903054;
        
        // aapt resource value: 0x7f03000f
        public const int ListHeader = 2130903055;
        
        // aapt resource value: 0x7f030010
        public const int ListHeaderCentered = 2130903056;
        
        // aapt resource value: 0x7f030011
        public const int ListItem = 2130903057;
        
        // aapt resource value: 0x7f030012
        public const int ListItemSelectableValue = 2130903058;
        
        // aapt resource value: 0x7f030013
        public const int ListView = 2130903059;
        
        // aapt resource value: 0x7f030014
        public const int MenuArrowRow = 2130903060;
        
        // aapt resource value: 0x7f030015
        public const int MenuRow = 2130903061;
        
        // aapt resource value: 0x7f030016
        public const int MenuTextCheckItem = 2130903062;
        
        // aapt resource value: 0x7f030017
        public const int MenuTextCheckItemWithArrow = 2130903063;
        
        // aapt resource value: 0x7f030018
        public const int MenuTextGreyTextArrowRow = 2130903064;
        
        // aapt resource value: 0x7f030019
        public const int MenuTextTextArrowRow = 2130903065;
        
        // aapt resource value: 0x7f03001a
        public const int MyHugeTextItem = 2130903066;
        
        // aapt resource value: 0x7f03001b
        public const int MyLeftTextAndRightTextItem = 2130903067;
        
        // aapt resource value: 0x7f03001c
        public const int MyLeftTextAndRightTextWithArrowItem = 2130903068;
        
        // aapt resource value: 0x7f03001d
        public const int MyLernkarteiItem = 2130903069;
        
        // aapt resource value: 0x7f03001e
        public const int MySimpleTextItem = 2130903070;
        
        // aapt resource value: 0x7f03001f
        public const int MyStatisticItem = 2130903071;
        
        // aapt resource value: 0x7f030020
        public const int MyTextView = 2130903072;
        
        // aapt resource value: 0x7f030021
        public const int MyZugangsdatenItem = 2130903073;
        
        // aapt resource value: 0x7f030022
        public const int PruefungssimulationenFrageAuswertungLayout = 2130903074;
        
        // aapt resource value: 0x7f030023
        public const int ShowVideo = 2130903075;
        
        // aapt resource value: 0x7f030024
        public const int Simulation = 2130903076;
        
        // aapt resource value: 0x7f030025
        public const int SimulationAbgebenLayout = 2130903077;
        
        // aapt resource value: 0x7f030026
        public const int SimulationBottomMenu = 2130903078;
        
        // aapt resource value: 0x7f030027
        public const int SimulationFragenMenu = 2130903079;
        
        // aapt resource value: 0x7f030028
        public const int SimulationFragenMenuElementGreen = 2130903080;
        
        // aapt resource value: 0x7f030029
        public const int SimulationFragenMenuElementWhite = 2130903081;
        
        // aapt resource value: 0x7f03002a
        public const int Start2 = 2130903082;
        
        // aapt resource value: 0x7f03002b
        public const int TextSubtTitleTextItem = 2130903083;
        
        // aapt resource value: 0x7f03002c
        public const int WhiteListFooterLayout = 2130903084;
        
        // aapt resource value: 0x7f03002d
        public const int WhiteListHeaderCentered = 2130903085;
        
        // aapt resource value: 0x7f03002e
        public const int WhiteListView = 2130903086;
        
        // aapt resource value: 0x7f03002f
        public const int WhiteListViewFill = 2130903087;
        
        // aapt resource value: 0x7f030030
        public const int ZufallsfragenBottomLayout = 2130903088;
        public const int ArabischWarnungView = 2130903089;
        public const int AuswertungThemenRow = 2130903090;
        public const int ChooseFilter = 2130903091;
        public const int CommonBackButtonHeader = 2130903092;
        public const int Einstellungen = 2130903093;
        public const int EmptyHeader = 2130903094;
        public const int FooterView = 2130903095;
        public const int FragebearbeitenNumberTextView = 2130903096;
        public const int Fragehorizontalmenu = 2130903097;
        public const int Fragenmenu = 2130903098;
        public const int Fragesimulation = 2130903099;
        public const int HeaderView = 2130903100;
        public const int ImageViewLayout = 2130903101;
        public const int ListFooter = 2130903102;
        public const int MyEditText = 2130903103;
        public const int MyHeaderRowItem = 2130903104;
        public const int MyListFooter = 2130903105;
        public const int MyListLayoutTop = 2130903106;
        public const int MyTemplateList = 2130903107;
        public const int PWInput = 2130903108;
        public const int SelectfachFooterView = 2130903109;
        public const int SelectfachHeaderView = 2130903110;
        public const int SelectfachView = 2130903111;
        public const int Settings = 2130903112;
        public const int StartMenu2 = 2130903113;
        public const int Table_HeaderRow = 2130903114;
        public const int Table_ItemArrow = 2130903115;
        public const int Table_ItemRight = 2130903116;
        public const int Table_TextRow = 2130903117;
        public const int VideoLayout = 2130903118;
        public const int activity_footer = 2130903119;
        public const int activity_header = 2130903120;
        public const int activity_header_normal = 2130903121;
        public const int antworteingabefeldgruen = 2130903122;
        public const int antworteingabefeldred = 2130903123;
        public const int customtable = 2130903124;
        public const int customtableheader = 2130903125;
        public const int edittext = 2130903126;
        public const int edittextholder = 2130903127;
        public const int footer = 2130903128;
        public const int frage_activity = 2130903129;
        public const int fragenInfoApp = 2130903130;
        public const int fragenListe = 2130903131;
        public const int fragenListeFooter = 2130903132;
        public const int fragenListeHeader = 2130903133;
        public const int generic_header_white = 2130903134;
        public const int generic_popup_edittext = 2130903135;
        public const int header = 2130903136;
        public const int help = 2130903137;
        public const int impressum = 2130903138;
        public const int impressum_cell = 2130903139;
        public const int input = 2130903140;
        public const int klassen = 2130903141;
        public const int konto = 2130903142;
        public const int list_element_image_left_small_with_image_right_small_orange = 2130903143;
        public const int list_item_complete_align_rigth = 2130903144;
        public const int list_item_complete_wiki = 2130903145;
        public const int list_layout = 2130903146;
        public const int listitemheader_generic = 2130903147;
        public const int listview = 2130903148;
        public const int listview_generic = 2130903149;
        public const int main = 2130903150;
        public const int mySimpleListLayout = 2130903151;
        public const int myheadertitle = 2130903152;
        public const int mylist_halftextarrow = 2130903153;
        public const int mylist_hugetextview = 2130903154;
        public const int mylist_lernkartei = 2130903155;
        public const int mylist_statistic = 2130903156;
        public const int mylistview = 2130903157;
        public const int mymenutastenbarheader = 2130903158;
        public const int telreren_abfragen_text_input = 2130903159;
        public const int test_simulation_frage = 2130903160;
        public const int view_mylist_checkedtextview = 2130903161;
        public const int view_mylist_checkedtextviewwitharrow = 2130903162;
        public const int view_mylist_coloredtext = 2130903163;
        public const int view_mylist_coloredtextarrow = 2130903164;
        public const int view_mylist_headerplaintext = 2130903165;
        public const int view_mylist_simpletext = 2130903166;
        public const int view_mylist_subtitletext = 2130903167;
        public const int view_mylist_subtitletextarrow = 2130903168;
        public const int view_mylist_textarrow = 2130903169;
        public const int view_mylist_textarrow2 = 2130903170;
        public const int view_mylist_textgreytextarrow = 2130903171;
        public const int view_mylist_widerianndsgutescheinsaldo = 2130903172;
        public const int view_mylist_zugangsdaten = 2130903173;
        public const int zugangsdatenactivity = 2130903174;
        
        static Layout() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        private Layout() {
        }
      }
      
      public class String {
        
        // aapt resource value: 0x7f040001
        public const int ApplicationName = 2130968577;
        
        // aapt resource value: 0x7f040000
        public const int Hello = 2130968576;
        
        // aapt resource value: 0x7f04005a
        public const int ga_autoActivityTracking = 2130968666;
        
        // aapt resource value: 0x7f040059
        public const int ga_trackingId = 2130968665;
        
        // aapt resource value: 0x7f040003
        public const int hockeyapp_crash_dialog_app_name_fallback = 2130968579;
        
        // aapt resource value: 0x7f040004
        public const int hockeyapp_crash_dialog_message = 2130968580;
        
        // aapt resource value: 0x7f040005
        public const int hockeyapp_crash_dialog_negative_button = 2130968581;
        
        // aapt resource value: 0x7f040006
        public const int hockeyapp_crash_dialog_neutral_button = 2130968582;
        
        // aapt resource value: 0x7f040007
        public const int hockeyapp_crash_dialog_positive_button = 2130968583;
        
        // aapt resource value: 0x7f040008
        public const int hockeyapp_crash_dialog_title = 2130968584;
        
        // aapt resource value: 0x7f040009
        public const int hockeyapp_dialog_error_message = 2130968585;
        
        // aapt resource value: 0x7f04000a
        public const int hockeyapp_dialog_error_title = 2130968586;
        
        // aapt resource value: 0x7f04000b
        public const int hockeyapp_dialog_positive_button = 2130968587;
        
        // aapt resource value: 0x7f04000c
        public const int hockeyapp_download_failed_dialog_message = 2130968588;
        
        // aapt resource value: 0x7f04000d
        public const int hockeyapp_download_failed_dialog_negative_button = 2130968589;
        
        // aapt resource value: 0x7f04000e
        public const int hockeyapp_download_failed_dialog_positive_button = 2130968590;
        
        // aapt resource value: 0x7f04000f
        public const int hockeyapp_download_failed_dialog_title = 2130968591;
        
        // aapt resource value: 0x7f040010
        public const int hockeyapp_error_install_form_unknown_sources_disabled = 2130968592;
        
        // aapt resource value: 0x7f040011
        public const int hockeyapp_error_no_external_storage_permission = 2130968593;
        
        // aapt resource value: 0x7f040012
        public const int hockeyapp_error_no_network_message = 2130968594;
        
        // aapt resource value: 0x7f040013
        public const int hockeyapp_expiry_info_text = 2130968595;
        
        // aapt resource value: 0x7f040014
        public const int hockeyapp_expiry_info_title = 2130968596;
        
        // aapt resource value: 0x7f040015
        public const int hockeyapp_feedback_attach_file = 2130968597;
        
        // aapt resource value: 0x7f040016
        public const int hockeyapp_feedback_attach_picture = 2130968598;
        
        // aapt resource value: 0x7f040017
        public const int hockeyapp_feedback_attachment_added = 2130968599;
        
        // aapt resource value: 0x7f040018
        public const int hockeyapp_feedback_attachment_button_text = 2130968600;
        
        // aapt resource value: 0x7f040019
        public const int hockeyapp_feedback_attachment_error = 2130968601;
        
        // aapt resource value: 0x7f04001a
        public const int hockeyapp_feedback_attachment_loading = 2130968602;
        
        // aapt resource value: 0x7f04001b
        public const int hockeyapp_feedback_attachment_remove_description = 2130968603;
        
        // aapt resource value: 0x7f04001c
        public const int hockeyapp_feedback_attachment_removed = 2130968604;
        
        // aapt resource value: 0x7f04001d
        public const int hockeyapp_feedback_email_hint = 2130968605;
        
        // aapt resource value: 0x7f04001e
        public const int hockeyapp_feedback_email_hint_required = 2130968606;
        
        // aapt resource value: 0x7f04001f
        public const int hockeyapp_feedback_fetching_feedback_text = 2130968607;
        
        // aapt resource value: 0x7f040020
        public const int hockeyapp_feedback_last_updated_text = 2130968608;
        
        // aapt resource value: 0x7f040021
        public const int hockeyapp_feedback_max_attachments_allowed = 2130968609;
        
        // aapt resource value: 0x7f040022
        public const int hockeyapp_feedback_message_hint = 2130968610;
        
        // aapt resource value: 0x7f040023
        public const int hockeyapp_feedback_message_hint_required = 2130968611;
        
        // aapt resource value: 0x7f040024
        public const int hockeyapp_feedback_name_hint = 2130968612;
        
        // aapt resource value: 0x7f040025
        public const int hockeyapp_feedback_name_hint_required = 2130968613;
        
        // aapt resource value: 0x7f040026
        public const int hockeyapp_feedback_new_answer_notification_message = 2130968614;
        
        // aapt resource value: 0x7f040057
        public const int hockeyapp_feedback_notification_channel = 2130968663;
        
        // aapt resource value: 0x7f040027
        public const int hockeyapp_feedback_notification_title = 2130968615;
        
        // aapt resource value: 0x7f040028
        public const int hockeyapp_feedback_refresh_button_text = 2130968616;
        
        // aapt resource value: 0x7f040029
        public const int hockeyapp_feedback_response_button_text = 2130968617;
        
        // aapt resource value: 0x7f04002a
        public const int hockeyapp_feedback_screenshot_fail = 2130968618;
        
        // aapt resource value: 0x7f04002b
        public const int hockeyapp_feedback_screenshot_notification_message = 2130968619;
        
        // aapt resource value: 0x7f04002c
        public const int hockeyapp_feedback_select_file = 2130968620;
        
        // aapt resource value: 0x7f04002d
        public const int hockeyapp_feedback_select_picture = 2130968621;
        
        // aapt resource value: 0x7f04002e
        public const int hockeyapp_feedback_send_button_text = 2130968622;
        
        // aapt resource value: 0x7f04002f
        public const int hockeyapp_feedback_send_generic_error = 2130968623;
        
        // aapt resource value: 0x7f040030
        public const int hockeyapp_feedback_send_network_error = 2130968624;
        
        // aapt resource value: 0x7f040031
        public const int hockeyapp_feedback_sending_feedback_text = 2130968625;
        
        // aapt resource value: 0x7f040032
        public const int hockeyapp_feedback_sent_toast = 2130968626;
        
        // aapt resource value: 0x7f040033
        public const int hockeyapp_feedback_subject_hint = 2130968627;
        
        // aapt resource value: 0x7f040034
        public const int hockeyapp_feedback_subject_hint_required = 2130968628;
        
        // aapt resource value: 0x7f040035
        public const int hockeyapp_feedback_title = 2130968629;
        
        // aapt resource value: 0x7f040036
        public const int hockeyapp_feedback_validate_email_empty = 2130968630;
        
        // aapt resource value: 0x7f040037
        public const int hockeyapp_feedback_validate_email_error = 2130968631;
        
        // aapt resource value: 0x7f040038
        public const int hockeyapp_feedback_validate_name_error = 2130968632;
        
        // aapt resource value: 0x7f040039
        public const int hockeyapp_feedback_validate_subject_error = 2130968633;
        
        // aapt resource value: 0x7f04003a
        public const int hockeyapp_feedback_validate_text_error = 2130968634;
        
        // aapt resource value: 0x7f04003b
        public const int hockeyapp_login_email_hint_required = 2130968635;
        
        // aapt resource value: 0x7f04003c
        public const int hockeyapp_login_headline_text = 2130968636;
        
        // aapt resource value: 0x7f04003d
        public const int hockeyapp_login_headline_text_email_only = 2130968637;
        
        // aapt resource value: 0x7f04003e
        public const int hockeyapp_login_login_button_text = 2130968638;
        
        // aapt resource value: 0x7f04003f
        public const int hockeyapp_login_missing_credentials_toast = 2130968639;
        
        // aapt resource value: 0x7f040040
        public const int hockeyapp_login_password_hint_required = 2130968640;
        
        // aapt resource value: 0x7f040041
        public const int hockeyapp_paint_dialog_message = 2130968641;
        
        // aapt resource value: 0x7f040042
        public const int hockeyapp_paint_dialog_negative_button = 2130968642;
        
        // aapt resource value: 0x7f040043
        public const int hockeyapp_paint_dialog_neutral_button = 2130968643;
        
        // aapt resource value: 0x7f040044
        public const int hockeyapp_paint_dialog_positive_button = 2130968644;
        
        // aapt resource value: 0x7f040045
        public const int hockeyapp_paint_indicator_toast = 2130968645;
        
        // aapt resource value: 0x7f040046
        public const int hockeyapp_paint_menu_clear = 2130968646;
        
        // aapt resource value: 0x7f040047
        public const int hockeyapp_paint_menu_save = 2130968647;
        
        // aapt resource value: 0x7f040048
        public const int hockeyapp_paint_menu_undo = 2130968648;
        
        // aapt resource value: 0x7f040049
        public const int hockeyapp_update_already_installed = 2130968649;
        
        // aapt resource value: 0x7f04004a
        public const int hockeyapp_update_button = 2130968650;
        
        // aapt resource value: 0x7f04004b
        public const int hockeyapp_update_dialog_message = 2130968651;
        
        // aapt resource value: 0x7f04004c
        public const int hockeyapp_update_dialog_negative_button = 2130968652;
        
        // aapt resource value: 0x7f04004d
        public const int hockeyapp_update_dialog_positive_button = 2130968653;
        
        // aapt resource value: 0x7f04004e
        public const int hockeyapp_update_dialog_title = 2130968654;
        
        // aapt resource value: 0x7f04004f
        public const int hockeyapp_update_loading = 2130968655;
        
        // aapt resource value: 0x7f040050
        public const int hockeyapp_update_mandatory_toast = 2130968656;
        
        // aapt resource value: 0x7f040051
        public const int hockeyapp_update_newest_version = 2130968657;
        
        // aapt resource value: 0x7f040052
        public const int hockeyapp_update_no_info = 2130968658;
        
        // aapt resource value: 0x7f040053
        public const int hockeyapp_update_restore = 2130968659;
        
        // aapt resource value: 0x7f040054
        public const int hockeyapp_update_title = 2130968660;
        
        // aapt resource value: 0x7f040055
        public const int hockeyapp_update_unknown_size = 2130968661;
        
        // aapt resource value: 0x7f040056
        public const int hockeyapp_update_version = 2130968662;
        
        // aapt resource value: 0x7f040058
        public const int hockeyapp_update_version_details_label = 2130968664;
        
        // aapt resource value: 0x7f040002
        public const int library_name = 2130968578;
        
        static String() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        private String() {
        }
      }
      
      public class Style {
        
        // aapt resource value: 0x7f060000
        public const int HockeyApp_ButtonStyle = 2131099648;
        
        // aapt resource value: 0x7f060001
        public const int HockeyApp_EditTextStyle = 2131099649;
        
        // aapt resource value: 0x7f060002
        public const int HockeyApp_SingleLineInputStyle = 2131099650;
        
        // aapt resource value: 0x7f060003
        public const int Theme_Splash = 2131099651;
        
        static Style() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        private Style() {
        }
      }
    }
}
#pragma warning restore 1591
