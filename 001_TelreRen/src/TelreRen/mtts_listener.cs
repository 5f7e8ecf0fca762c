/*
 * Creates the shared text-to-speech engine in Tools.mTts and sets its language from the student's
 * stored language code. create_instance registers this object as the init listener. When the
 * engine reports back, OnInit either applies the language or sets Tools.mTts to null on failure.
 * change_mtts_language is static and reads the code from the database on every call, so calling it
 * again applies the current setting.
 */
using System;

using Android.OS;
using Android.Runtime;
using Android.Speech.Tts;
using Java.Lang;
using Java.Util;

namespace TelreRen
{
    /// <summary>
    /// The class derives from Java.Lang.Object because it implements a Java listener interface that
    /// is handed to the Android engine.
    /// </summary>
    class mtts_listener : Java.Lang.Object, TextToSpeech.IOnInitListener
    {
        public void create_instance ()
        {
            // Tools.mTts is assigned at once, but the engine is only usable after OnInit has
            // reported success.
            Tools.mTts = new TextToSpeech (global::Android.App.Application.Context, this);
        }
        public void OnInit(OperationResult status)
        {
           
            if (status == OperationResult.Success)
            {
                change_mtts_language();
            } else
            {
                // Setting the engine to null on failed initialisation leaves no half-initialised
                // instance in Tools.mTts.
                Tools.mTts = null;
            }
        }
        public static void change_mtts_language()
        {
            try
            {                
                global::Android.Speech.Tts.LanguageAvailableResult result = LanguageAvailableResult.Available;
                BribeVo.Schueler s = BribeVo.DBController.GetSchueler();
                // A missing, empty or "DE" code selects German.
                if (s.Sprache == null || s.Sprache == "" || s.Sprache == "DE")
                {
                    result = Tools.mTts.SetLanguage(Java.Util.Locale.German);
                }
                else if (s.Sprache == "EN")
                {
                    result = Tools.mTts.SetLanguage(Java.Util.Locale.English);
                }
                else if (s.Sprache == "FR")
                {
                    result = Tools.mTts.SetLanguage(Java.Util.Locale.French);
                }
                else if (s.Sprache == "GR")
                {
                    // Some stored codes differ from the locale codes passed on: GR becomes el, PO
                    // becomes PT, RM becomes RO and KR becomes hr.
                    result = Tools.mTts.SetLanguage(new Java.Util.Locale("el"));
                }
                else if (s.Sprache == "IT")
                {
                    result = Tools.mTts.SetLanguage(Java.Util.Locale.Italian);
                }
                else if (s.Sprache == "PO")
                {
                    result = Tools.mTts.SetLanguage(new Java.Util.Locale("PT"));
                }
                else if (s.Sprache == "PL")
                {
                    result = Tools.mTts.SetLanguage(new Java.Util.Locale("PL"));
                }
                else if (s.Sprache == "RM")
                {
                    result = Tools.mTts.SetLanguage(new Java.Util.Locale("RO"));
                }
                else if (s.Sprache == "KR")
                {
                    result = Tools.mTts.SetLanguage(new Java.Util.Locale("hr"));
                }
                else if (s.Sprache == "RU")
                {
                    result = Tools.mTts.SetLanguage(new Java.Util.Locale("ru"));
                }
                else if (s.Sprache == "SP")
                {
                    result = Tools.mTts.SetLanguage(new Java.Util.Locale("es"));
                }
                else if (s.Sprache == "TU")
                {
                    result = Tools.mTts.SetLanguage(new Java.Util.Locale("tr"));
                }
                else
                {
                    // Any code not matched above also selects German.
                    result = Tools.mTts.SetLanguage(Java.Util.Locale.German);
                }
                // Falls back to German when the chosen language lacks data or is unsupported; the
                // result of this second call is not checked.
                if (result == LanguageAvailableResult.MissingData || result == LanguageAvailableResult.NotSupported)
                {
                    result = Tools.mTts.SetLanguage(Java.Util.Locale.German);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
