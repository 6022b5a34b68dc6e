/*
 * One remotely supplied message identified by code, with a separate text field for each of eleven
 * languages, each named by its two-letter language code.
 */
using System;

namespace SayKitInternal
{
    [Serializable]
    public class RemoteLocalizedMessages
    {
        public string code;
        public string text_en;
        public string text_ru;
        public string text_de;
        public string text_fr;
        public string text_es;
        public string text_it;
        public string text_pt;
        public string text_ja;
        public string text_zh;
        public string text_ko;
        public string text_ar;
    }
}
