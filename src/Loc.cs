/*
 * Holds every user-visible text of the app in six languages and renders it in the chosen one. A
 * static initializer fills a key-to-row table through A. The static constructor then picks a
 * language from the saved registry value or the system UI language and sets the matching
 * CultureInfo. Code can translate at once with T, or build a language-neutral string with K, N and
 * Dt that embeds private-use markers. X later walks such a string through Parse, translating keys
 * and formatting numbers and dates with the current Culture. Set changes the language in memory
 * and Save stores it, so marked strings render in the new language on their next pass through X.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Win32;

namespace AtlasNebula
{
    // ============================================================
    //  APP TRANSLATIONS
    //  Languages: EN, FR, ES, DE, RU, ZH
    //
    //  Every user-visible string lives here as six side-by-side values.
    //  Markers inside a text let numbers, units and dates be rendered
    //  with the user's own culture at display time:
    //    \uE000key\uE003arg...\uE004       translation with subst. args
    //    \uE001fmt\uE002value\uE001        a number, Culture-formatted
    //    \uE005yyyy-MM-dd\uE005            a date, Culture-formatted
    // ============================================================
    internal static class Loc
    {
        /// <summary>
        /// Column order for the whole class: index i here matches Labels[i], Cultures[i], the i-th
        /// text argument of A and the value of Lang. Detect and Save store and look up these
        /// two-letter codes. Reordering or inserting an entry here shifts every table row and
        /// breaks saved choices, and IsZh relies on "zh" staying at index 5.
        /// </summary>
        public static readonly string[] Codes  = { "en", "fr", "es", "de", "ru", "zh" };
        /// <summary>
        /// Display names for a language picker, one per entry in Codes at the same index. The
        /// Chinese label is written in its own script, while the others are upper-case codes.
        /// </summary>
        public static readonly string[] Labels = { "EN", "FR", "ES", "DE", "RU", "中文" };
        /// <summary>
        /// Culture names that Set passes to CultureInfo for number and date rendering, in the same
        /// order as Codes. Callers read the resulting Culture property instead of this array.
        /// Example: Set(3) builds de-DE, so N(1234567) later renders as 1.234.567.
        /// </summary>
        private static readonly string[] Cultures = { "en-US", "fr-FR", "es-ES", "de-DE", "ru-RU", "zh-CN" };
        /// <summary>
        /// Used for serializing: N and Dt write numbers and dates with it, so the stored text is
        /// the same whatever language is active when it is built. Parse reads the values back with
        /// it before formatting them again in Culture.
        /// </summary>
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// These markers sit in the Unicode Private Use Area, which has no standard meaning, so
        /// they don't clash with letters, punctuation or CJK text in the table.
        /// </summary>
        private const char KS = '\uE000';
        /// <summary>
        /// Opens and closes a number span. The same character marks both ends, so Parse finds the
        /// end by searching for the next occurrence.
        /// </summary>
        private const char NS = '\uE001';
        /// <summary>
        /// Splits a number span into the format string and the invariant value. Parse takes the
        /// first occurrence, so a format string cannot contain this character.
        /// </summary>
        private const char NSEP = '\uE002';
        /// <summary>
        /// Precedes each argument of a key span. K writes one per argument, so a key with no
        /// arguments has no separator at all.
        /// </summary>
        private const char AS = '\uE003';
        /// <summary>
        /// Closes a key span and also ends an argument, which is how Parse knows where the last
        /// argument of a nested key stops.
        /// </summary>
        private const char KE = '\uE004';
        /// <summary>
        /// Opens and closes a date span that holds year-month-day digits written with the invariant
        /// culture.
        /// </summary>
        private const char DS = '\uE005';

        /// <summary>
        /// Column index into each table row and into Codes, kept in the range 0–5 by Set. Only Set
        /// assigns it, because the setter is private.
        /// </summary>
        public static int Lang { get; private set; }
        /// <summary>
        /// Culture matching Lang, used by Num, DateTimeShort and the date branch of Parse. It falls
        /// back to the invariant culture when the named culture cannot be created.
        /// </summary>
        public static CultureInfo Culture { get; private set; }
        /// <summary>
        /// True when the Chinese column is active. It depends on the position of "zh" in Codes.
        /// </summary>
        public static bool IsZh { get { return Lang == 5; } }

        /// <summary>
        /// Switches the active language for every later T and X call. It does not store the choice;
        /// Save does that. Strings already produced by T stay in the old language. Strings built
        /// with K and rendered again through X follow the new one.
        /// </summary>
        public static void Set(int lang)
        {
            // An out-of-range index, including a negative one, falls back to English instead of
            // throwing. For example, Set(9) and Set(-1) both give Lang 0.
            if (lang < 0 || lang >= Codes.Length) lang = 0;
            Lang = lang;
            // CultureInfo throws when the system does not know the named culture. The invariant
            // culture then keeps formatting working, but without locale-specific separators or
            // date order.
            try { Culture = new CultureInfo(Cultures[lang]); }
            catch { Culture = CultureInfo.InvariantCulture; }
        }

        /// <summary>
        /// Runs after all static field initializers, which execute in textual order. So Init has
        /// already filled Table, through _init, before the first language is chosen. Culture has no
        /// value until this body calls Set.
        /// </summary>
        static Loc()
        {
            // Detect always returns an index inside Codes; Set checks the range again anyway.
            Set(Detect());
        }

        // Saved choice first, then the system UI language, falling back to English
        private static int Detect()
        {
            // Registry access can fail, for example on permissions or policy. Any exception skips
            // the saved choice and moves on to the system language.
            try
            {
                // OpenSubKey returns null when the key does not exist, which is the case before
                // the first Save. The using block disposes the handle when one is returned.
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(@"Software\AtlasNebula"))
                {
                    // A missing key, a missing value and a value that is not a string all become
                    // null here.
                    string saved = k == null ? null : k.GetValue("Language") as string;
                    // Array.IndexOf compares against the codes exactly. A null or an unknown value
                    // such as "it" gives -1, and the saved-choice path is abandoned. A stored "de"
                    // gives 3.
                    int i = Array.IndexOf(Codes, saved);
                    if (i >= 0) return i;
                }
            }
            catch { }
            // Two-letter ISO name of the Windows display language. For example, "fr" for a French
            // UI maps straight to index 1.
            string two = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            int j = Array.IndexOf(Codes, two);
            if (j >= 0) return j;
            // Ukrainian, Belarusian and Kazakh UI languages have no column of their own, so they
            // go to the Russian column (index 4) instead of English.
            if (two == "uk" || two == "be" || two == "kk") return 4;
            // Any other language, such as "ja" or "pt", ends in English.
            return 0;
        }

        /// <summary>
        /// Writes the current language code so that the next start's Detect finds it before looking
        /// at the system language. Failures are ignored, and the choice then lasts only for the
        /// running session.
        /// </summary>
        public static void Save()
        {
            try
            {
                // CreateSubKey opens the key, or creates it when missing, so the first save works.
                // The stored value is the code string, not the index, and Detect reads it back by
                // looking it up in Codes.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"Software\AtlasNebula"))
                    k.SetValue("Language", Codes[Lang]);
            }
            catch { }
        }

        // \uE000key\uE003arg...\uE004
        public static string K(string key, params object[] args)
        {
            // Builds a language-neutral key span that X can translate later in whatever language
            // is active then. Example: K("of", 3, 8) yields KS + "of" + AS + "3" + AS + "8" + KE.
            // X renders it as "3 of 8" in English or "3 sur 8" in French.
            StringBuilder sb = new StringBuilder();
            sb.Append(KS).Append(key);
            // Null arguments become empty strings. Other arguments are stored through ToString, so
            // an argument can itself be a K, N or Dt string, and Parse renders it when unpacking
            // that argument. Plain numbers passed here are formatted with the thread's current
            // culture at build time, not with Culture; N is the way to get culture-aware numbers.
            foreach (object a in args) sb.Append(AS).Append(a == null ? "" : a.ToString());
            // The end marker is written even when there are no arguments, so Parse can tell where
            // the key name ends.
            sb.Append(KE);
            return sb.ToString();
        }

        // \uE001fmt\uE002value\uE001 — always Inv to serialize; Parse renders with Culture
        public static string N(double v, string fmt = "#,0") { return NS + fmt + NSEP + v.ToString("R", Inv) + NS; }

        // \uE005yyyy-MM-dd\uE005
        public static string Dt(DateTime d) { return DS + d.ToString("yyyy-MM-dd", Inv) + DS; }

        /// <summary>
        /// Translates a key immediately in the current language. Lookup order: the row's entry for
        /// Lang, then the English entry if that one is null, then the key itself when the key is
        /// unknown. A mistyped key therefore shows up on screen as the raw key instead of failing.
        /// Arguments fill {n} placeholders through string.Format.
        /// </summary>
        public static string T(string key, params object[] args)
        {
            string[] row;
            // Example: with Lang 2, T("v_good") returns "BUENO", while T("no_such_key") returns
            // "no_such_key" unchanged.
            string fmt = Table.TryGetValue(key, out row) ? (row[Lang] ?? row[0]) : key;
            // Without arguments the text comes back untouched, so braces in it are never
            // interpreted.
            if (args.Length == 0) return fmt;
            // string.Format ignores extra arguments, so T("h_attr_n", a, b, c, d) never shows c.
            // Too few arguments, or malformed braces, throw FormatException. The catch then
            // returns the unfilled text with its placeholders visible instead of failing the
            // caller.
            try { return string.Format(fmt, args); }
            catch { return fmt; }
        }

        /// <summary>
        /// Renders a string that may hold markers from K, N and Dt into plain text for the current
        /// language. Text without markers passes through unchanged. This is the step that turns
        /// stored neutral strings into what is shown.
        /// </summary>
        public static string X(string s)
        {
            // Null in, null out.
            if (s == null) return null;
            // Fast path: only the three opening markers trigger parsing. A string that contains
            // only a stray argument separator, end marker or number separator is returned as it
            // is.
            if (s.IndexOf(KS) < 0 && s.IndexOf(NS) < 0 && s.IndexOf(DS) < 0) return s;
            int i = 0;
            // The top-level call passes inArg as false, so separators outside any key are copied
            // as ordinary characters.
            return Parse(s, ref i, false);
        }

        /// <summary>
        /// Recursive scanner that shares one cursor i with its callers. Each call consumes
        /// characters and leaves i just after what it handled. A nested call for a key argument
        /// returns with i on the separator or end marker that ended the argument. With inArg true
        /// it stops at those markers; at top level it runs to the end of the string.
        /// </summary>
        private static string Parse(string s, ref int i, bool inArg)
        {
            StringBuilder sb = new StringBuilder();
            // Reads one character per iteration. Each branch below advances i itself, by one
            // character or past a whole span.
            while (i < s.Length)
            {
                char c = s[i];
                // The marker is not consumed here. The caller's key branch reads it to decide
                // between another argument and the end of the key.
                if (inArg && (c == AS || c == KE)) break;
                // Key span: read the name, then each argument recursively, then translate with T.
                // Example: KS "slots_used" AS "2" AS "4" KE renders in English as "2 of 4 used".
                if (c == KS)
                {
                    i++;
                    int st = i;
                    while (i < s.Length && s[i] != AS && s[i] != KE) i++;
                    // The key name runs until the first argument separator or end marker, or to
                    // the end of the string if neither follows.
                    string key = s.Substring(st, i - st);
                    // Arguments are collected as already-rendered strings. string.Format in T
                    // inserts them verbatim, so numbers inside them keep the formatting they got
                    // from Culture.
                    var args = new List<object>();
                    // Each argument is parsed with inArg true, so nested key, number and date
                    // spans inside it are rendered first. Example: K("left", N(42, "0")) carries
                    // one argument that becomes "42" and then "42 left".
                    while (i < s.Length && s[i] == AS) { i++; args.Add(Parse(s, ref i, true)); }
                    // Consumes the end marker when present. If the string ends first, the key is
                    // still translated with the arguments read so far.
                    if (i < s.Length && s[i] == KE) i++;
                    // Goes through T, so an unknown key appears as its raw name, and a mismatch in
                    // placeholder count leaves the text unfilled.
                    sb.Append(T(key, args.ToArray()));
                }
                else if (c == NS)
                {
                    // Number span written by N: the format, the separator, then the value as a
                    // round-trip ("R") invariant string. Example: N(1234567) is NS "#,0" NSEP
                    // "1234567" NS. With en-US it renders "1,234,567"; with de-DE it renders
                    // "1.234.567". The default "#,0" drops decimals, so 2.6 shows as 3.
                    int end = s.IndexOf(NS, i + 1);
                    // An opening marker with no closing one is dropped and scanning goes on with
                    // the next character. The rest of the string is then copied as text.
                    if (end < 0) { i++; continue; }
                    // body is everything between the two markers: format, separator and value.
                    string body = s.Substring(i + 1, end - i - 1), f = body;
                    // Only the first separator counts. The text before it is the format that Num
                    // receives.
                    int k = body.IndexOf(NSEP);
                    double val;
                    // Float style with the invariant culture matches how N wrote the value,
                    // including the exponent form "R" can produce for very large or very small
                    // numbers. When there is no separator or the value does not parse, nothing is
                    // appended, and the whole span disappears from the output.
                    if (k >= 0 && double.TryParse(body.Substring(k + 1), NumberStyles.Float, Inv, out val)) { f = body.Substring(0, k); sb.Append(Num(val, f)); }
                    // Jump past the closing marker whether or not a number was written.
                    i = end + 1;
                }
                else if (c == DS)
                {
                    // Date span written by Dt: year-month-day digits between two markers. Dt keeps
                    // only the date, so no time of day reaches this branch.
                    int end = s.IndexOf(DS, i + 1);
                    // Unmatched opener: drop the marker and continue, as for numbers.
                    if (end < 0) { i++; continue; }
                    DateTime dt;
                    // The exact pattern and the invariant culture match Dt, so parsing does not
                    // depend on the active language. The date is shown with Culture's short date
                    // pattern "d", whose field order and separators differ per culture. A body
                    // that does not match the pattern is dropped.
                    if (DateTime.TryParseExact(s.Substring(i + 1, end - i - 1), "yyyy-MM-dd", Inv, DateTimeStyles.None, out dt))
                        sb.Append(dt.ToString("d", Culture));
                    // Continue after the closing marker, whether or not a date was appended.
                    i = end + 1;
                }
                else { sb.Append(c); i++; }
            }
            // Reached when the string ends or, inside an argument, when a separator or end marker
            // stops the loop.
            return sb.ToString();
        }

        // Locale rendering of a number — the narrow no-break space some cultures group digits with
        // is swapped for a regular no-break space
        public static string Num(double v, string fmt) { return v.ToString(fmt, Culture).Replace('\u202F', '\u00A0'); }
        /// <summary>
        /// Format "g" gives the short date plus short time of Culture. Like Num above it, the text
        /// is formatted at once rather than stored as a marker, so it does not follow a later
        /// language change.
        /// </summary>
        public static string DateTimeShort(DateTime d) { return d.ToString("g", Culture); }

        /// <summary>
        /// Maps keys to rows with the default case-sensitive string comparison; each row holds six
        /// texts in Codes order. It is filled during type initialization, and the shown code only
        /// reads it afterwards.
        /// </summary>
        private static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>();
        /// <summary>
        /// Adds or replaces a row: the indexer assignment overwrites, so a key registered twice
        /// keeps the later texts. Parameter order is the column order, so a text placed in the
        /// wrong position appears under the wrong language.
        /// </summary>
        private static void A(string k, string en, string fr, string es, string de, string ru, string zh) { Table[k] = new[] { en, fr, es, de, ru, zh }; }

        /// <summary>
        /// Initializer that runs Init during static initialization. It must stay below Table,
        /// because static field initializers run in textual order and Table would otherwise still
        /// be null when A is called. Its value only reports that Init ran.
        /// </summary>
        private static readonly bool _init = Init();
        /// <summary>
        /// Registers every row in one pass and returns true so it can serve as a field initializer.
        /// Rows with placeholders use {n} indices. Each language may place them in its own word
        /// order, because string.Format fills them by index, not by position.
        /// </summary>
        private static bool Init()
        {
            // Title texts that are the same across columns except for Russian, which uses
            // Cyrillic.
            A("app_title","ATLAS NEBULA","ATLAS NEBULA","ATLAS NEBULA","ATLAS NEBULA","АТЛАС НЕБУЛА","ATLAS NEBULA");
            A("app_name","Atlas Nebula","Atlas Nebula","Atlas Nebula","Atlas Nebula","Атлас Небула","Atlas Nebula");
            A("tagline","HARDWARE DIAGNOSTICS  ·  SYSTEM SCANNER","DIAGNOSTIC MATÉRIEL  ·  SCANNER SYSTÈME","DIAGNÓSTICO DE HARDWARE  ·  ESCÁNER DEL SISTEMA","HARDWARE-DIAGNOSE  ·  SYSTEMSCANNER","ДИАГНОСТИКА  ЖЕЛЕЗА  ·  СКАНЕР  СИСТЕМЫ","硬件诊断  ·  系统扫描");
            A("status_title","SYSTEM HEALTH","ÉTAT DU SYSTÈME","ESTADO DEL SISTEMA","SYSTEMZUSTAND","СОСТОЯНИЕ СИСТЕМЫ","系统状态");
            // The mode_* keys come in plain, _b and _t variants. The _b texts are upper case and
            // the _t texts sentence case, and mode_laptop_b and mode_laptop hold identical texts
            // in every column.
            A("mode_laptop_b","LAPTOP","PORTABLE","PORTÁTIL","LAPTOP","НОУТБУК","笔记本");
            A("mode_pc_b","DESKTOP","ORDINATEUR","SOBREMESA","DESKTOP-PC","КОМПЬЮТЕР","台式机");
            A("mode_pc","PC","PC","PC","PC","ПК","台式机");
            A("mode_laptop","LAPTOP","PORTABLE","PORTÁTIL","LAPTOP","НОУТБУК","笔记本");
            A("mode_pc_t","Desktop","Ordinateur de bureau","Sobremesa","Desktop-PC","Компьютер","台式机");
            A("mode_laptop_t","Laptop","Portable","Portátil","Laptop","Ноутбук","笔记本");
            // Four verdict labels whose wording runs from best to worst; none of them take
            // arguments.
            A("v_excellent","EXCELLENT","EXCELLENT","EXCELENTE","AUSGEZEICHNET","ОТЛИЧНО","优秀");
            A("v_good","GOOD","BON","BUENO","GUT","ХОРОШО","良好");
            A("v_issues","HAS ISSUES","À SURVEILLER","HAY PROBLEMAS","AUFFÄLLIG","ЕСТЬ ВОПРОСЫ","存在问题");
            A("v_attention","NEEDS ATTENTION","ATTENTION REQUISE","REQUIERE ATENCIÓN","HANDLUNGSBEDARF","НУЖНО ВНИМАНИЕ","需要注意");
            // Text placed beside a score out of 100. The Chinese text puts its word before the
            // number.
            A("of100","OF 100","SUR 100","DE 100","VON 100","ИЗ 100","满分 100");
            A("no_issues","No problems found — the hardware is in good shape","Aucun problème détecté — le matériel est en bon état","No se encontraron problemas: el hardware está en buen estado","Keine Probleme gefunden – die Hardware ist in Ordnung","Проблем не обнаружено — железо в порядке","未发现问题——硬件状态良好");
            // scan_at and the error texts that follow take one argument. T fills them only when an
            // argument is passed, so T("scan_at") alone returns the text with "{0}" still in it.
            A("scan_at","Scanned {0}","Analyse du {0}","Escaneado el {0}","Scan vom {0}","Скан от {0}","扫描时间 {0}");
            A("scanning","SCANNING SYSTEM","ANALYSE DU SYSTÈME","ESCANEANDO EL SISTEMA","SYSTEM WIRD GESCANNT","СКАНИРОВАНИЕ СИСТЕМЫ","正在扫描系统");
            A("btn_refresh","REFRESH","ACTUALISER","ACTUALIZAR","NEU SCANNEN","ОБНОВИТЬ","刷新");
            A("btn_png","SNAPSHOT","CAPTURE","CAPTURA","BILD","СНИМОК","截图");
            A("btn_pack","FOR SALE","POUR VENDRE","PARA VENDER","ZUM VERKAUF","ДЛЯ ПРОДАЖИ","用于出售");
            // Messages shown after saving; toast_err places the error text in {0} after a colon.
            A("toast_pack","Folder with snapshot, report and listing text saved to the desktop","Dossier avec capture, rapport et texte d'annonce enregistré sur le bureau","Carpeta con captura, informe y texto del anuncio guardada en el escritorio","Ordner mit Bild, Bericht und Anzeigentext auf dem Desktop gespeichert","Папка со снимком, отчётом и текстом для объявления сохранена на рабочем столе","包含截图、报告和广告文本的文件夹已保存到桌面");
            A("btn_txt","REPORT","RAPPORT","INFORME","BERICHT","ОТЧЁТ","报告");
            A("toast_png","Snapshot saved to the desktop","Capture enregistrée sur le bureau","Captura guardada en el escritorio","Bild auf dem Desktop gespeichert","Снимок сохранён на рабочий стол","截图已保存到桌面");
            A("toast_txt","Full report saved to the desktop","Rapport complet enregistré sur le bureau","Informe completo guardado en el escritorio","Vollständiger Bericht auf dem Desktop gespeichert","Полный отчёт сохранён на рабочий стол","完整报告已保存到桌面");
            A("toast_err","Could not save: {0}","Échec de l'enregistrement : {0}","No se pudo guardar: {0}","Speichern fehlgeschlagen: {0}","Не удалось сохранить: {0}","保存失败：{0}");
            A("scan_error","Scan error: {0}","Erreur d'analyse : {0}","Error de escaneo: {0}","Scanfehler: {0}","Ошибка сканирования: {0}","扫描错误：{0}");
            A("err_generic","An error occurred:","Une erreur s'est produite :","Se produjo un error:","Ein Fehler ist aufgetreten:","Произошла ошибка:","发生错误：");
            A("snapshot_file","Atlas Nebula","Atlas Nebula","Atlas Nebula","Atlas Nebula","Атлас Небула","Atlas Nebula");
            // Progress step names from st_prep to st_done, all plain labels without placeholders.
            A("st_prep","Preparing","Préparation","Preparando","Vorbereitung","Подготовка","准备中");
            A("st_system","System and chassis","Système et boîtier","Sistema y chasis","System und Gehäuse","Система и корпус","系统与机箱");
            A("st_cpu","Processor","Processeur","Procesador","Prozessor","Процессор","处理器");
            A("st_gpu","Graphics card","Carte graphique","Tarjeta gráfica","Grafikkarte","Видеокарта","显卡");
            A("st_ram","Memory","Mémoire","Memoria","Arbeitsspeicher","Оперативная память","内存");
            A("st_disk","Drives and SMART","Disques et SMART","Discos y SMART","Laufwerke und SMART","Накопители и SMART","硬盘与 SMART");
            A("st_bat","Battery","Batterie","Batería","Akku","Батарея","电池");
            A("st_board","Motherboard","Carte mère","Placa base","Mainboard","Материнская плата","主板");
            A("st_os","Operating system","Système d'exploitation","Sistema operativo","Betriebssystem","Операционная система","操作系统");
            A("st_mon","Displays","Écrans","Monitores","Bildschirme","Мониторы","显示器");
            A("st_net","Network","Réseau","Red","Netzwerk","Сеть","网络");
            A("st_done","Done","Terminé","Listo","Fertig","Готово","完成");
            // sec_ keys are upper-case section headings that mostly mirror the step labels above;
            // for example, st_cpu is "Processor" and sec_cpu is "PROCESSOR".
            A("sec_cpu","PROCESSOR","PROCESSEUR","PROCESADOR","PROZESSOR","ПРОЦЕССОР","处理器");
            A("sec_gpu","GRAPHICS CARD","CARTE GRAPHIQUE","TARJETA GRÁFICA","GRAFIKKARTE","ВИДЕОКАРТА","显卡");
            A("sec_ram","MEMORY (RAM)","MÉMOIRE VIVE","MEMORIA RAM","ARBEITSSPEICHER","ОПЕРАТИВНАЯ ПАМЯТЬ","内存");
            A("sec_disk","STORAGE","STOCKAGE","ALMACENAMIENTO","LAUFWERKE","НАКОПИТЕЛИ","存储");
            A("sec_bat","BATTERY","BATTERIE","BATERÍA","AKKU","БАТАРЕЯ","电池");
            A("sec_board","MOTHERBOARD","CARTE MÈRE","PLACA BASE","MAINBOARD","МАТЕРИНСКАЯ ПЛАТА","主板");
            A("sec_os","SYSTEM","SYSTÈME","SISTEMA","SYSTEM","СИСТЕМА","系统");
            A("sec_mon","DISPLAYS","ÉCRANS","MONITORES","BILDSCHIRME","МОНИТОРЫ","显示器");
            A("sec_net","NETWORK","RÉSEAU","RED","NETZWERK","СЕТЬ","网络");
            A("sum_gpu","GRAPHICS","GRAPHISME","GRÁFICOS","GRAFIK","ГРАФИКА","图形");
            A("sum_ram","MEMORY","MÉMOIRE","MEMORIA","SPEICHER","ПАМЯТЬ","内存");
            // Unit words, mostly the same in every column, while French and Russian use their own
            // abbreviations such as Go and ГБ. Because these are keys, a neutral string can hold
            // K("GB") and show the local unit after X. HZB is the upper-case variant of Hz.
            A("GB","GB","Go","GB","GB","ГБ","GB");
            A("TB","TB","To","TB","TB","ТБ","TB");
            A("MB","MB","Mo","MB","MB","МБ","MB");
            A("KB","KB","Ko","KB","KB","КБ","KB");
            A("GHz","GHz","GHz","GHz","GHz","ГГц","GHz");
            A("MHz","MHz","MHz","MHz","MHz","МГц","MHz");
            A("Hz","Hz","Hz","Hz","Hz","Гц","Hz");
            A("HZB","HZ","HZ","HZ","HZ","ГЦ","HZ");
            A("W","W","W","W","W","Вт","W");
            A("V","V","V","V","V","В","V");
            A("mWh","mWh","mWh","mWh","mWh","мВт·ч","mWh");
            A("Gbps","Gbit/s","Gbit/s","Gbit/s","Gbit/s","Гбит/с","Gbit/s");
            A("Mbps","Mbit/s","Mbit/s","Mbit/s","Mbit/s","Мбит/с","Mbit/s");
            A("rpm","RPM","tr/min","RPM","U/min","об/мин","转/分");
            // Duration texts: hours_days and hours_years take two arguments, an hour count and an
            // approximate day or year count; span_d takes three. Example: T("span_h", 5, 12) gives
            // "5 h 12 min" in English and "5 Std. 12 Min." in German.
            A("hours","{0} h","{0} h","{0} h","{0} Std.","{0} ч","{0} 小时");
            A("hours_days","{0} h (~{1} days)","{0} h (~{1} jours)","{0} h (~{1} días)","{0} Std. (~{1} Tage)","{0} ч (~{1} дн.)","{0} 小时（约 {1} 天）");
            A("hours_years","{0} h (~{1} years)","{0} h (~{1} ans)","{0} h (~{1} años)","{0} Std. (~{1} Jahre)","{0} ч (~{1} г.)","{0} 小时（约 {1} 年）");
            A("span_d","{0} d {1} h {2} min","{0} j {1} h {2} min","{0} d {1} h {2} min","{0} T. {1} Std. {2} Min.","{0} дн. {1} ч {2} мин","{0} 天 {1} 小时 {2} 分钟");
            A("span_h","{0} h {1} min","{0} h {1} min","{0} h {1} min","{0} Std. {1} Min.","{0} ч {1} мин","{0} 小时 {1} 分钟");
            A("span_m","{0} min","{0} min","{0} min","{0} Min.","{0} мин","{0} 分钟");
            // Joins two values. With K("of", N(3), N(8)) the numbers are rendered first, then
            // placed as "3 of 8", or "3 / 8" in Chinese.
            A("of","{0} of {1}","{0} sur {1}","{0} de {1}","{0} von {1}","{0} из {1}","{0} / {1}");
            A("enabled","Enabled","Activée","Activada","Aktiviert","Включена","已启用");
            A("on","On","Activé","Activado","Ein","Включён","已开启");
            A("off","Off","Désactivé","Desactivado","Aus","Выключен","已关闭");
            A("none","None","Aucune","Ninguno","Keine","Нет","无");
            A("present","Present","Présent","Presente","Vorhanden","Есть","有");
            A("version","Version {0}","Version {0}","Versión {0}","Version {0}","Версия {0}","版本 {0}");
            // Two arguments: a first item and a count of further ones. The Russian text puts a
            // word before {1} but keeps both indices.
            A("and_more","{0} + {1} more","{0} + {1} autre(s)","{0} + {1} más","{0} + {1} weitere","{0} + ещё {1}","{0} + 另外 {1} 个");
            A("admin_issue","Running without administrator rights: some data (SMART, battery) may be unavailable","Lancé sans droits d'administrateur : certaines données (SMART, batterie) peuvent manquer","Ejecutado sin derechos de administrador: algunos datos (SMART, batería) pueden no estar disponibles","Ohne Administratorrechte gestartet: einige Daten (SMART, Akku) sind evtl. nicht verfügbar","Запущено без прав администратора: часть данных (SMART, батарея) может быть недоступна","未以管理员身份运行：部分数据（SMART、电池）可能无法获取");
            // Count texts with a fixed noun form: T does no plural selection, so the same noun
            // appears whatever the number.
            A("sockets","{0} SOCKETS","{0} SOCKETS","{0} ZÓCALOS","{0} SOCKEL","{0} СОКЕТА","{0} 路");
            A("cpu_unknown","Unknown processor","Processeur inconnu","Procesador desconocido","Unbekannter Prozessor","Неизвестный процессор","未知处理器");
            A("cores_threads","Cores / threads","Cœurs / threads","Núcleos / hilos","Kerne / Threads","Ядра / потоки","核心 / 线程");
            A("base_clock","Base clock","Fréquence de base","Frecuencia base","Basistakt","Базовая частота","基础频率");
            A("cache","Cache","Cache","Caché","Cache","Кэш","缓存");
            A("socket","Socket","Socket","Zócalo","Sockel","Сокет","插槽");
            A("arch","Architecture","Architecture","Arquitectura","Architektur","Архитектура","架构");
            A("x64","x64 (64-bit)","x64 (64 bits)","x64 (64 bits)","x64 (64 Bit)","x64 (64-бит)","x64（64 位）");
            A("x86","x86 (32-bit)","x86 (32 bits)","x86 (32 bits)","x86 (32 Bit)","x86 (32-бит)","x86（32 位）");
            A("virt","Virtualization","Virtualisation","Virtualización","Virtualisierung","Виртуализация","虚拟化");
            A("virt_off","Disabled in BIOS","Désactivée dans le BIOS","Desactivada en la BIOS","Im BIOS deaktiviert","Выключена в BIOS","已在 BIOS 中禁用");
            A("load","Current load","Charge actuelle","Carga actual","Aktuelle Auslastung","Загрузка сейчас","当前负载");
            A("temp_acpi","Temperature (ACPI)","Température (ACPI)","Temperatura (ACPI)","Temperatur (ACPI)","Температура (ACPI)","温度（ACPI）");
            // {0} is the number before the degree sign. Passing N(...) inside K lets it follow
            // Culture's decimal separator.
            A("iss_hot","High temperature: {0} °C","Température élevée : {0} °C","Temperatura alta: {0} °C","Hohe Temperatur: {0} °C","Высокая температура: {0} °C","温度过高：{0} °C");
            A("pcs","{0} UNITS","{0} UNITÉS","{0} UDS.","{0} STÜCK","{0} ШТ.","{0} 个");
            A("integrated","INTEGRATED","INTÉGRÉE","INTEGRADA","INTEGRIERT","ВСТРОЕННАЯ","集成");
            A("discrete","DEDICATED","DÉDIÉE","DEDICADA","DEDIZIERT","ДИСКРЕТНАЯ","独立");
            A("gpu_adapter","Graphics adapter","Adaptateur graphique","Adaptador gráfico","Grafikadapter","Видеоадаптер","显示适配器");
            A("vram","Video memory","Mémoire vidéo","Memoria de vídeo","Grafikspeicher","Видеопамять","显存");
            A("vram_ded","Dedicated memory","Mémoire dédiée","Memoria dedicada","Dedizierter Speicher","Выделенная память","专用显存");
            // Wraps another value in {0}. Through K the inner value can itself be a span built
            // from N and K("GB"), because Parse renders nested spans inside arguments.
            A("plus_shared","{0} (+ shared RAM)","{0} (+ RAM partagée)","{0} (+ RAM compartida)","{0} (+ geteilter RAM)","{0} (+ общая из ОЗУ)","{0}（+ 共享内存）");
            A("shared_ram","Shared with RAM","Partagée avec la RAM","Compartida con la RAM","Mit RAM geteilt","Общая с ОЗУ","与内存共享");
            A("display_mode","Display mode","Mode d'affichage","Modo de pantalla","Anzeigemodus","Режим экрана","显示模式");
            A("driver","Driver","Pilote","Controlador","Treiber","Драйвер","驱动程序");
            A("dev_status","Device status","État du périphérique","Estado del dispositivo","Gerätestatus","Статус устройства","设备状态");
            A("iss_gpu","Graphics adapter reports status \"{0}\"","L'adaptateur graphique signale l'état « {0} »","El adaptador gráfico informa el estado \"{0}\"","Grafikadapter meldet Status \"{0}\"","Видеоадаптер сообщает статус «{0}»","显卡报告状态“{0}”");
            A("no_gpu","No graphics adapters found","Aucun adaptateur graphique trouvé","No se encontraron adaptadores gráficos","Keine Grafikadapter gefunden","Видеоадаптеры не найдены","未找到显卡");
            A("in_use","In use now","Utilisée","En uso","Belegt","Занято сейчас","当前占用");
            A("slots","Slots","Emplacements","Ranuras","Steckplätze","Слоты","插槽");
            // Word order differs per column: the Russian text starts with its verb and the Chinese
            // text with its own word. {0} still stands before "of" and {1} after it in English,
            // because T fills placeholders by index.
            A("slots_used","{0} of {1} used","{0} sur {1} occupés","{0} de {1} ocupadas","{0} von {1} belegt","Занято {0} из {1}","已用 {0} / {1}");
            A("modules","Modules: {0}","Barrettes : {0}","Módulos: {0}","Module: {0}","Модулей: {0}","模块：{0}");
            A("rated","Rated speed","Fréquence nominale","Velocidad nominal","Nenntakt","Частота по паспорту","额定频率");
            A("single_mod","Only one module is installed — a second one enables dual-channel mode and boosts speed.","Une seule barrette installée — une deuxième active le double canal et accélère le système.","Solo hay un módulo: añadir otro activa el doble canal y mejora la velocidad.","Nur ein Modul verbaut – ein zweites aktiviert Dual-Channel und bringt mehr Tempo.","Работает один модуль — второй модуль даст двухканальный режим и прирост скорости.","仅安装了一条内存——再加一条可开启双通道并提升速度。");
            A("slot_n","Slot {0}","Emplacement {0}","Ranura {0}","Steckplatz {0}","Слот {0}","插槽 {0}");
            A("iss_ram","Memory is almost full ({0})","Mémoire presque pleine ({0})","Memoria casi llena ({0})","Arbeitsspeicher fast voll ({0})","Память почти заполнена ({0})","内存即将用尽（{0}）");
            // Upper-case drive state labels. li_ok, li_warn and li_bad further down hold the
            // lower-case counterparts.
            A("healthy","HEALTHY","SAIN","CORRECTO","GESUND","ИСПРАВЕН","健康");
            A("warning","WARNING","ALERTE","ADVERTENCIA","WARNUNG","ВНИМАНИЕ","警告");
            A("failing","FAILING","DÉFAILLANT","FALLANDO","DEFEKT","НЕИСПРАВЕН","故障");
            A("no_data","NO DATA","AUCUNE DONNÉE","SIN DATOS","KEINE DATEN","НЕТ ДАННЫХ","无数据");
            A("disk","Drive","Disque","Disco","Laufwerk","Диск","硬盘");
            A("type","Type","Type","Tipo","Typ","Тип","类型");
            A("interface","Interface","Interface","Interfaz","Schnittstelle","Интерфейс","接口");
            A("capacity","Capacity","Capacité","Capacidad","Kapazität","Объём","容量");
            A("in_windows","{0} in Windows","{0} dans Windows","{0} en Windows","{0} in Windows","{0} в Windows","Windows 中 {0}");
            A("spindle","Spindle speed","Vitesse de rotation","Velocidad de giro","Drehzahl","Скорость вращения","转速");
            A("virtual","Virtual","Virtuel","Virtual","Virtuell","Виртуальный","虚拟");
            A("ssd_life","SSD life","Durée de vie SSD","Vida útil del SSD","SSD-Lebensdauer","Ресурс SSD","SSD 寿命");
            A("left","{0} left","{0} restant","{0} restante","{0} übrig","{0} осталось","剩余 {0}");
            A("temperature","Temperature","Température","Temperatura","Temperatur","Температура","温度");
            // Two numbers, a reading and a limit, each followed by a degree sign in every column.
            A("threshold","{0} °C (limit {1} °C)","{0} °C (seuil {1} °C)","{0} °C (límite {1} °C)","{0} °C (Grenze {1} °C)","{0} °C (порог {1} °C)","{0} °C（上限 {1} °C）");
            A("poh","Power-on time","Temps de fonctionnement","Tiempo de uso","Betriebsstunden","Наработка","通电时间");
            A("errors","Uncorrectable errors","Erreurs non corrigibles","Errores no corregibles","Nicht korrigierbare Fehler","Неисправимые ошибки","不可纠正错误");
            A("partitions","Partitions","Partitions","Particiones","Partitionen","Разделы","分区");
            // {0} is the free amount and {1} the total in each column. The Russian text moves its
            // word for "free" to the front.
            A("free_of","{0} free of {1}","{0} libres sur {1}","{0} libres de {1}","{0} frei von {1}","свободно {0} из {1}","可用 {0} / 共 {1}");
            A("smart_fail","SMART predicts that a drive will fail soon. Back up your data now!","SMART prévoit une panne imminente d'un disque. Sauvegardez vos données dès maintenant !","SMART predice un fallo inminente de un disco. ¡Haz una copia de seguridad ya!","SMART sagt einen baldigen Laufwerksausfall voraus. Sichern Sie Ihre Daten sofort!","SMART предсказывает скорый отказ одного из дисков. Срочно сделайте резервную копию!","SMART 预测硬盘即将故障，请立即备份数据！");
            A("admin_disk","Drive temperature, wear and power-on hours are available when run as administrator.","La température, l'usure et les heures de fonctionnement des disques nécessitent les droits d'administrateur.","La temperatura, el desgaste y las horas de uso requieren ejecutar como administrador.","Temperatur, Verschleiß und Betriebsstunden der Laufwerke erfordern Administratorrechte.","Температура, ресурс и наработка дисков доступны при запуске от имени администратора.","硬盘温度、寿命和通电时间需要以管理员身份运行。");
            A("b_ok","OK","OK","OK","OK","НОРМА","正常");
            A("b_problem","PROBLEM","PROBLÈME","PROBLEMA","PROBLEM","ПРОБЛЕМА","问题");
            A("iss_disk_warn","Drive \"{0}\": Windows reports problems","Disque « {0} » : Windows signale des problèmes","Disco \"{0}\": Windows informa de problemas","Laufwerk \"{0}\": Windows meldet Probleme","Диск «{0}»: Windows предупреждает о проблемах","硬盘“{0}”：Windows 报告存在问题");
            A("iss_disk_bad","Drive \"{0}\" is failing — back up your data","Disque « {0} » défaillant — sauvegardez vos données","El disco \"{0}\" está fallando: haz una copia de seguridad","Laufwerk \"{0}\" ist defekt – Daten sichern!","Диск «{0}» неисправен — сохраните данные","硬盘“{0}”故障——请备份数据");
            // Drive texts put {0} inside quotes written into the text itself. The quote style
            // varies by column: straight quotes, guillemets or Chinese quotes.
            A("iss_ssd_dead","SSD \"{0}\" is nearly worn out ({1} left)","SSD « {0} » presque usé ({1} restant)","El SSD \"{0}\" está casi agotado ({1} restante)","SSD \"{0}\" fast verschlissen ({1} übrig)","SSD «{0}» почти выработал ресурс ({1})","SSD“{0}”寿命即将耗尽（剩余 {1}）");
            A("iss_ssd_low","SSD \"{0}\": {1} of life left","SSD « {0} » : {1} de durée de vie restante","SSD \"{0}\": queda {1} de vida útil","SSD \"{0}\": noch {1} Lebensdauer","SSD «{0}»: осталось {1} ресурса","SSD“{0}”：剩余寿命 {1}");
            A("iss_disk_hot","Drive \"{0}\" is overheating: {1} °C","Disque « {0} » en surchauffe : {1} °C","El disco \"{0}\" se sobrecalienta: {1} °C","Laufwerk \"{0}\" überhitzt: {1} °C","Диск «{0}» перегревается: {1} °C","硬盘“{0}”过热：{1} °C");
            A("iss_disk_err","Drive \"{0}\": uncorrectable read/write errors ({1})","Disque « {0} » : erreurs de lecture/écriture non corrigibles ({1})","Disco \"{0}\": errores de lectura/escritura no corregibles ({1})","Laufwerk \"{0}\": nicht korrigierbare Lese-/Schreibfehler ({1})","Диск «{0}»: неисправимые ошибки чтения/записи ({1})","硬盘“{0}”：不可纠正的读写错误（{1}）");
            A("iss_disk_status","Drive \"{0}\": status {1}","Disque « {0} » : état {1}","Disco \"{0}\": estado {1}","Laufwerk \"{0}\": Status {1}","Диск «{0}»: статус {1}","硬盘“{0}”：状态 {1}");
            A("iss_smart","SMART: drive failure predicted","SMART : panne de disque prévue","SMART: se prevé un fallo de disco","SMART: Laufwerksausfall vorhergesagt","SMART: прогноз отказа диска","SMART：预测硬盘故障");
            A("iss_full","Drive {0} is almost full","Le lecteur {0} est presque plein","La unidad {0} está casi llena","Laufwerk {0} ist fast voll","Диск {0} почти заполнен","磁盘 {0} 空间即将用尽");
            A("bat_none","Battery not detected","Batterie non détectée","Batería no detectada","Kein Akku erkannt","Батарея не обнаружена","未检测到电池");
            A("b_none","NONE","AUCUNE","NINGUNA","KEINER","НЕТ","无");
            A("bat_none_note","On a laptop the battery may be disconnected or not recognized by the system.","Sur un portable, la batterie peut être déconnectée ou non reconnue.","En un portátil, la batería puede estar desconectada o no ser reconocida.","Beim Laptop ist der Akku evtl. getrennt oder wird nicht erkannt.","Если это ноутбук — батарея может быть отключена или не определяется системой.","如果是笔记本，电池可能已断开或未被系统识别。");
            A("bat_none_sum","not detected","non détectée","no detectada","nicht erkannt","не обнаружена","未检测到");
            A("bat_good","GOOD","BONNE","BUENA","GUT","ХОРОШАЯ","良好");
            A("bat_worn","WORN","USÉE","DESGASTADA","VERSCHLISSEN","ИЗНОШЕНА","已损耗");
            A("bat_replace","REPLACE","À REMPLACER","CAMBIAR","ERSETZEN","ПОД ЗАМЕНУ","需更换");
            A("battery","Battery","Batterie","Batería","Akku","Аккумулятор","电池");
            A("bat_health","Battery health","Santé de la batterie","Salud de la batería","Akkuzustand","Здоровье батареи","电池健康度");
            A("like_new","{0} (like new)","{0} (comme neuve)","{0} (como nueva)","{0} (wie neu)","{0} (как новая)","{0}（如新）");
            A("wear","Wear","Usure","Desgaste","Verschleiß","Износ","损耗");
            A("no_capacity","Battery capacity is not reported. Try running the app as administrator.","La capacité de la batterie n'est pas signalée. Lancez l'application en tant qu'administrateur.","No se informa la capacidad de la batería. Ejecuta la aplicación como administrador.","Akkukapazität wird nicht gemeldet. Starten Sie die App als Administrator.","Ёмкость батареи не сообщается. Попробуйте запустить программу от имени администратора.","未报告电池容量。请尝试以管理员身份运行。");
            A("cycles","Charge cycles","Cycles de charge","Ciclos de carga","Ladezyklen","Циклы зарядки","充电循环次数");
            A("cycles_na","not reported by the controller","non communiqué par le contrôleur","el controlador no lo informa","vom Controller nicht gemeldet","не сообщает контроллер","控制器未报告");
            A("design_cap","Design capacity","Capacité d'origine","Capacidad de fábrica","Nennkapazität","Заводская ёмкость","设计容量");
            A("full_cap","Actual capacity","Capacité réelle","Capacidad real","Tatsächliche Kapazität","Реальная ёмкость","实际满充容量");
            A("charge_now","Charge now","Charge actuelle","Carga actual","Ladestand","Заряд сейчас","当前电量");
            A("power","Power source","Alimentation","Alimentación","Stromversorgung","Питание","电源");
            A("ac_charging","AC power, charging","Secteur, en charge","Red eléctrica, cargando","Netzteil, lädt","От сети, заряжается","交流电，正在充电");
            A("ac","AC power","Secteur","Red eléctrica","Netzteil","От сети","交流电");
            A("on_battery","On battery","Sur batterie","Con batería","Akkubetrieb","От батареи","电池供电");
            A("drain","Power draw","Consommation","Consumo","Verbrauch","Расход","耗电功率");
            A("charge_rate","Charging power","Puissance de charge","Potencia de carga","Ladeleistung","Мощность зарядки","充电功率");
            A("time_left","Time remaining","Autonomie restante","Tiempo restante","Restlaufzeit","Осталось работы","剩余续航");
            A("voltage","Voltage","Tension","Voltaje","Spannung","Напряжение","电压");
            A("chemistry","Chemistry","Technologie","Química","Zellchemie","Химия","电池类型");
            A("chem_liion","Lithium-ion","Lithium-ion","Ion de litio","Lithium-Ionen","Литий-ионная","锂离子");
            A("chem_lipo","Lithium polymer","Lithium-polymère","Polímero de litio","Lithium-Polymer","Литий-полимерная","锂聚合物");
            A("chem_nimh","Nickel-metal hydride","Nickel-métal hydrure","Níquel-metalhidruro","Nickel-Metallhydrid","Никель-металлгидридная","镍氢");
            A("chem_pb","Lead-acid","Plomb-acide","Plomo-ácido","Blei-Säure","Свинцово-кислотная","铅酸");
            // Battery wear texts with one argument. None of them contain a percent sign, so any
            // sign has to come with the argument.
            A("iss_bat_bad","Battery heavily worn: {0} of capacity left","Batterie très usée : il reste {0} de capacité","Batería muy desgastada: queda {0} de capacidad","Akku stark verschlissen: {0} Restkapazität","Батарея сильно изношена: осталось {0} ёмкости","电池严重损耗：剩余容量 {0}");
            A("iss_bat_worn","Battery worn: {0} of capacity left","Batterie usée : il reste {0} de capacité","Batería desgastada: queda {0} de capacidad","Akku verschlissen: {0} Restkapazität","Батарея изношена: осталось {0} ёмкости","电池已损耗：剩余容量 {0}");
            A("iss_bat_some","Noticeable battery wear: {0}","Usure notable de la batterie : {0}","Desgaste notable de la batería: {0}","Merklicher Akkuverschleiß: {0}","Заметный износ батареи: {0}","电池有明显损耗：{0}");
            A("sum_bat","health {0}","santé {0}","salud {0}","Zustand {0}","здоровье {0}","健康度 {0}");
            // sum_bat_cyc adds {1} for a count. The Russian text abbreviates its noun so it reads
            // for any number.
            A("sum_bat_cyc","health {0} · {1} cycles","santé {0} · {1} cycles","salud {0} · {1} ciclos","Zustand {0} · {1} Zyklen","здоровье {0} · {1} цикл.","健康度 {0} · {1} 次循环");
            A("bat_no_cap","no capacity data","pas de données de capacité","sin datos de capacidad","keine Kapazitätsdaten","нет данных о ёмкости","无容量数据");
            A("device","Device","Appareil","Dispositivo","Gerät","Устройство","设备");
            A("board","Board","Carte","Placa","Platine","Плата","主板");
            A("bios_vendor","BIOS vendor","Éditeur du BIOS","Fabricante de la BIOS","BIOS-Hersteller","Производитель BIOS","BIOS 厂商");
            A("build","Build","Build","Compilación","Build","Сборка","内部版本");
            A("installed","Installed","Installé le","Instalado","Installiert","Установлена","安装日期");
            A("uptime","Uptime","Allumé depuis","Tiempo encendido","Laufzeit seit Start","Работает без перезагрузки","运行时长");
            A("pc_name","Computer name","Nom de l'ordinateur","Nombre del equipo","Computername","Имя компьютера","计算机名");
            A("user","User","Utilisateur","Usuario","Benutzer","Пользователь","用户");
            A("monitor_n","Display {0}","Écran {0}","Monitor {0}","Bildschirm {0}","Монитор {0}","显示器 {0}");
            A("builtin","{0} (built-in)","{0} (intégré)","{0} (integrado)","{0} (integriert)","{0} (встроенный)","{0}（内置）");
            A("primary_b","PRIMARY","PRINCIPAL","PRINCIPAL","HAUPT","ОСНОВНОЙ","主显示器");
            A("resolution","Resolution","Résolution","Resolución","Auflösung","Разрешение","分辨率");
            A("refresh","Refresh rate","Fréquence","Frecuencia","Bildwiederholrate","Частота обновления","刷新率");
            A("diagonal","Diagonal","Diagonale","Diagonal","Diagonale","Диагональ","尺寸");
            // The inch text wraps {0} with its unit. In English the unit is hyphenated directly
            // after the number.
            A("inch","{0}-inch","{0} pouces","{0} pulgadas","{0} Zoll","{0} дюйм.","{0} 英寸");
            A("year","Year made","Année","Año","Baujahr","Год выпуска","生产年份");
            A("role","Role","Rôle","Función","Rolle","Роль","角色");
            A("primary","Primary","Principal","Principal","Hauptbildschirm","Основной","主显示器");
            A("connected","CONNECTED","CONNECTÉ","CONECTADO","VERBUNDEN","ПОДКЛЮЧЕНО","已连接");
            A("disconnected","OFFLINE","DÉCONNECTÉ","DESCONECTADO","GETRENNT","НЕТ СВЯЗИ","未连接");
            A("link_speed","Link speed","Débit du lien","Velocidad de enlace","Verbindungstempo","Скорость канала","连接速度");
            A("ip","IP address","Adresse IP","Dirección IP","IP-Adresse","IP-адрес","IP 地址");
            A("btn_copy","COPY ALL","TOUT COPIER","COPIAR TODO","ALLES KOPIEREN","КОПИРОВАТЬ ВСЁ","复制全部");
            A("toast_copy","Copied — paste it into your listing (Ctrl+V)","Copié — collez-le dans votre annonce (Ctrl+V)","Copiado: pégalo en tu anuncio (Ctrl+V)","Kopiert – in die Anzeige einfügen (Strg+V)","Всё скопировано — вставьте в объявление (Ctrl+V)","已复制——粘贴到您的商品描述中（Ctrl+V）");
            A("li_cpu","Processor","Processeur","Procesador","Prozessor","Процессор","处理器");
            A("li_gpu","Graphics card","Carte graphique","Tarjeta gráfica","Grafikkarte","Видеокарта","显卡");
            A("li_igpu","Integrated graphics","Graphique intégré","Gráficos integrados","Integrierte Grafik","Встроенная графика","集成显卡");
            A("li_ram","RAM","Mémoire vive","Memoria RAM","Arbeitsspeicher","Оперативная память","内存");
            A("li_disk","Storage","Stockage","Almacenamiento","Speicher","Накопитель","硬盘");
            A("li_screen","Display","Écran","Pantalla","Display","Экран","屏幕");
            A("li_bat","Battery","Batterie","Batería","Akku","Батарея","电池");
            A("li_wifi","Wi-Fi","Wi-Fi","Wi-Fi","WLAN","Wi-Fi","Wi-Fi");
            A("li_os","OS","Système","Sistema operativo","Betriebssystem","Система","操作系统");
            // li_cores takes two counts placed before the words for cores and threads.
            A("li_cores","{0} cores / {1} threads","{0} cœurs / {1} threads","{0} núcleos / {1} hilos","{0} Kerne / {1} Threads","{0} ядер / {1} потоков","{0} 核 / {1} 线程");
            A("li_ok","healthy","en bon état","en buen estado","fehlerfrei","исправен","健康");
            A("li_warn","has warnings","avec alertes","con advertencias","mit Warnungen","есть предупреждения","有警告");
            A("li_bad","failing","défaillant","con fallos","defekt","неисправен","故障");
            A("li_life","{0} life left","{0} de durée de vie","{0} de vida útil","{0} Lebensdauer","ресурс {0}","剩余寿命 {0}");
            A("li_bat_v","health {0}","santé {0}","salud {0}","Zustand {0}","здоровье {0}","健康度 {0}");
            A("li_cycles","{0} charge cycles","{0} cycles de charge","{0} ciclos de carga","{0} Ladezyklen","{0} циклов зарядки","{0} 次充电循环");
            // Footer with three arguments: {0}, a score {1} shown over 100, and {2} inside
            // parentheses. The trailing site text is identical in every column.
            A("li_footer","Checked with Atlas Nebula · {0} · health score {1}/100 ({2}) · hwcheck.example","Vérifié avec Atlas Nebula · {0} · état {1}/100 ({2}) · hwcheck.example","Comprobado con Atlas Nebula · {0} · estado {1}/100 ({2}) · hwcheck.example","Geprüft mit Atlas Nebula · {0} · Zustand {1}/100 ({2}) · hwcheck.example","Проверено программой Atlas Nebula · {0} · состояние {1}/100 ({2}) · hwcheck.example","使用 Atlas Nebula 检测 · {0} · 状态评分 {1}/100（{2}） · hwcheck.example");
            A("sec_bench","BENCHMARKS","BENCHMARKS","BENCHMARKS","BENCHMARKS","БЕНЧМАРКИ","性能测试");
            A("b_all","RUN ALL","TOUT LANCER","EJECUTAR TODO","ALLE STARTEN","ВСЕ ТЕСТЫ","全部运行");
            A("bn_cpu1","Processor · 1 thread","Processeur · 1 thread","Procesador · 1 hilo","Prozessor · 1 Thread","Процессор · 1 поток","处理器 · 单线程");
            A("bn_cpun","Processor · all threads","Processeur · tous les threads","Procesador · todos los hilos","Prozessor · alle Threads","Процессор · все потоки","处理器 · 多线程");
            A("bn_ram","Memory speed","Vitesse mémoire","Velocidad de memoria","Speichertempo","Скорость памяти","内存速度");
            // One argument, placed right after the word for drive.
            A("bn_disk","Drive {0} · write / read","Disque {0} · écriture / lecture","Disco {0} · escritura / lectura","Laufwerk {0} · Schreiben / Lesen","Диск {0} · запись / чтение","磁盘 {0} · 写入 / 读取");
            A("bn_gpu","Graphics card · 3D","Carte graphique · 3D","Tarjeta gráfica · 3D","Grafikkarte · 3D","Видеокарта · 3D","显卡 · 3D");
            A("st_cpu_b","CPU STRESS","STRESS CPU","ESTRÉS CPU","CPU-STRESS","СТРЕСС CPU","CPU 压力");
            A("st_gpu_b","GPU STRESS","STRESS GPU","ESTRÉS GPU","GPU-STRESS","СТРЕСС GPU","GPU 压力");
            // Stop button label with {0} after the separator dot.
            A("st_stop","STOP · {0}","ARRÊT · {0}","PARAR · {0}","STOPP · {0}","СТОП · {0}","停止 · {0}");
            A("sec_ssd","SSD HEALTH","SANTÉ DU SSD","SALUD DEL SSD","SSD-GESUNDHEIT","ЗДОРОВЬЕ SSD","SSD 健康");
            A("h_used","Wear (used)","Usure (utilisé)","Desgaste (usado)","Verschleiß (verbraucht)","Износ (использовано)","已使用寿命");
            A("h_spare","Spare blocks","Blocs de réserve","Bloques de reserva","Reserveblöcke","Резерв блоков","备用块");
            // Two percentages. The French and German texts put a space before the percent sign and
            // the others do not, which is why the sign lives in the text rather than in the
            // argument.
            A("h_spare_v","{0}% (min. {1}%)","{0} % (min. {1} %)","{0}% (mín. {1}%)","{0} % (min. {1} %)","{0}% (минимум {1}%)","{0}%（下限 {1}%）");
            A("h_written","Total written","Total écrit","Total escrito","Insgesamt geschrieben","Всего записано","累计写入量");
            A("h_read","Total read","Total lu","Total leído","Insgesamt gelesen","Всего прочитано","累计读取量");
            A("h_cycles","Power cycles","Cycles d'alimentation","Ciclos de encendido","Einschaltvorgänge","Количество включений","通电次数");
            A("h_unsafe","Unsafe shutdowns","Arrêts brutaux","Apagados bruscos","Unsichere Abschaltungen","Аварийных отключений","异常断电次数");
            A("h_media","Media & integrity errors","Erreurs de média et d'intégrité","Errores de medio e integridad","Medien- und Integritätsfehler","Ошибки носителя и целостности","介质与数据完整性错误");
            A("h_errlog","Error log entries","Entrées du journal d'erreurs","Entradas del registro de errores","Einträge im Fehlerprotokoll","Записей в журнале ошибок","错误日志条目");
            A("h_crit","Drive warnings","Alertes du disque","Avisos del disco","Warnungen des Laufwerks","Предупреждения накопителя","硬盘警告");
            A("cw_spare","spare capacity is low","réserve insuffisante","reserva baja","Reserve zu gering","мал резерв блоков","备用容量不足");
            A("cw_temp","temperature out of range","température hors limites","temperatura fuera de rango","Temperatur außerhalb des Bereichs","температура вне нормы","温度异常");
            A("cw_rel","reliability degraded","fiabilité dégradée","fiabilidad degradada","Zuverlässigkeit beeinträchtigt","надёжность снижена","可靠性下降");
            A("cw_ro","read-only mode","lecture seule","modo solo lectura","Schreibschutz-Modus","режим только чтения","只读模式");
            A("cw_vol","volatile memory backup failed","sauvegarde de la mémoire volatile défaillante","falló la copia de seguridad de la memoria volátil","Sicherung des flüchtigen Speichers fehlgeschlagen","сбой резервной копии кэша","易失性内存备份失败");
            A("h_tempwarn","Time overheated","Temps en surchauffe","Tiempo sobrecalentado","Zeit mit Überhitzung","Время в перегреве","过热时间");
            // Two minute counts: time above the warning level and time at the critical level.
            A("h_tempwarn_v","{0} min above warning, {1} min critical","{0} min au-dessus de l'alerte, {1} min critique","{0} min sobre el aviso, {1} min crítico","{0} Min. über Warnung, {1} Min. kritisch","{0} мин выше порога, {1} мин критично","超过警告温度 {0} 分钟，严重 {1} 分钟");
            A("h_daily","Average writes per day","Écriture moyenne par jour","Escritura media por día","Ø Schreibmenge pro Tag","Записывается в день (в среднем)","日均写入量");
            A("h_est","Estimated remaining life","Durée de vie restante estimée","Vida restante estimada","Geschätzte Restlebensdauer","Оценка остатка ресурса","预计剩余寿命");
            // h_est_v and h_est_long each take one number of years. The approximately sign in
            // h_est_v is part of the text.
            A("h_est_v","≈ {0} years at this pace","≈ {0} ans à ce rythme","≈ {0} años a este ritmo","≈ {0} Jahre bei dieser Nutzung","≈ {0} лет при такой нагрузке","按当前用量约 {0} 年");
            A("h_est_long","more than {0} years","plus de {0} ans","más de {0} años","mehr als {0} Jahre","более {0} лет","超过 {0} 年");
            A("h_firmware","Firmware","Micrologiciel","Firmware","Firmware","Прошивка","固件");
            A("h_serial","Serial number","Numéro de série","Número de serie","Seriennummer","Серийный номер","序列号");
            A("h_smart","SMART attributes","Attributs SMART","Atributos SMART","SMART-Attribute","Атрибуты SMART","SMART 属性");
            // h_attr_v uses four arguments, {0} to {3}. h_attr_n skips {2} but still refers to
            // {3}, so it also needs four arguments; otherwise string.Format throws and T returns
            // the raw text. Example: T("h_attr_n", 100, 100, 10, 0) gives "100 / 100 · raw 0".
            A("h_attr_v","{0} / {1} (limit {2}) · raw {3}","{0} / {1} (seuil {2}) · brut {3}","{0} / {1} (límite {2}) · bruto {3}","{0} / {1} (Grenze {2}) · Rohwert {3}","{0} / {1} (порог {2}) · сырое {3}","{0} / {1}（下限 {2}）· 原始值 {3}");
            A("h_attr_n","{0} / {1} · raw {3}","{0} / {1} · brut {3}","{0} / {1} · bruto {3}","{0} / {1} · Rohwert {3}","{0} / {1} · сырое {3}","{0} / {1} · 原始值 {3}");
            A("h_nodata","Detailed SSD data is not available: the drive or its driver does not report it, or administrator rights are needed.","Les données détaillées du SSD ne sont pas disponibles : le disque ou son pilote ne les fournit pas, ou les droits d'administrateur sont nécessaires.","Los datos detallados del SSD no están disponibles: el disco o su controlador no los ofrece, o se necesitan derechos de administrador.","Detaillierte SSD-Daten sind nicht verfügbar: Das Laufwerk oder sein Treiber liefert sie nicht, oder Administratorrechte fehlen.","Подробные данные SSD недоступны: накопитель или его драйвер их не отдаёт, либо нужны права администратора.","无法获取 SSD 详细数据：硬盘或其驱动未提供，或需要管理员权限。");
            A("sec_orig","FACTORY OR MODIFIED?","D'ORIGINE OU MODIFIÉ ?","¿DE FÁBRICA O MODIFICADO?","ORIGINAL ODER VERÄNDERT?","ЗАВОДСКОЕ ИЛИ МЕНЯЛОСЬ?","原装还是改装？");
            // yr_line and yr_val take one value, shown after the approximately sign.
            A("yr_line","Released ≈ {0}","Sorti ≈ {0}","Lanzado ≈ {0}","Baujahr ≈ {0}","Выпуск ≈ {0} г.","出厂 ≈ {0} 年");
            A("yr_label","Year of manufacture","Année de fabrication","Año de fabricación","Baujahr","Год выпуска","生产年份");
            A("yr_val","≈ {0} (estimated from the processor generation)","≈ {0} (estimé d'après la génération du processeur)","≈ {0} (estimado por la generación del procesador)","≈ {0} (geschätzt nach der Prozessorgeneration)","≈ {0} (оценка по поколению процессора)","≈ {0}（按处理器世代估算）");
            A("or_serial","Serial number","Numéro de série","Número de serie","Seriennummer","Серийный номер","序列号");
            A("or_serial_none","Not set by the manufacturer (empty or «Default string») — typical for a self-built PC or after a board replacement","Non renseigné par le fabricant (vide ou « Default string ») — typique d'un PC monté soi-même ou après remplacement de la carte","No indicado por el fabricante (vacío o «Default string»): típico de un PC montado o tras cambiar la placa","Vom Hersteller nicht gesetzt (leer oder „Default string“) – typisch für Selbstbau-PCs oder nach Mainboard-Tausch","Не прописан производителем (пусто или «Default string») — типично для самосборного ПК или после замены платы","制造商未写入（为空或“Default string”）——常见于自装电脑或更换主板后");
            A("or_check","Check configuration by serial","Vérifier la configuration par n° de série","Comprobar configuración por n.º de serie","Konfiguration per Seriennummer prüfen","Проверить комплектацию по номеру","按序列号查询配置");
            A("or_oem","Windows licence in BIOS","Licence Windows dans le BIOS","Licencia de Windows en la BIOS","Windows-Lizenz im BIOS","Лицензия Windows в BIOS","BIOS 中的 Windows 许可");
            A("or_oem_yes","Present (OEM) — the board still carries its original licence","Présente (OEM) — la carte porte sa licence d'origine","Presente (OEM): la placa conserva su licencia original","Vorhanden (OEM) – das Mainboard trägt noch seine Originallizenz","Есть (OEM) — плата с оригинальной лицензией","存在（OEM）——主板仍保留原始许可");
            A("or_oem_no","Not found — Windows was installed with another key, or the board was replaced","Introuvable — Windows installé avec une autre clé, ou carte remplacée","No encontrada: Windows se instaló con otra clave o se cambió la placa","Nicht gefunden – Windows mit anderem Schlüssel installiert oder Mainboard getauscht","Не найдена — Windows ставили с другим ключом либо плату меняли","未找到——Windows 使用了其他密钥，或更换过主板");
            A("or_win","Windows install date","Date d'installation de Windows","Fecha de instalación de Windows","Windows-Installationsdatum","Установка Windows","Windows 安装日期");
            // or_win_old takes two years: {0} for the Windows installation and {1} for the
            // processor's appearance. The Russian text adds a year abbreviation after {0}.
            A("or_win_old","Windows was installed in {0}, earlier than the processor appeared ({1}) — the system was cloned or the disk came from another computer","Windows installé en {0}, avant la sortie du processeur ({1}) — système cloné ou disque d'un autre ordinateur","Windows se instaló en {0}, antes de que saliera el procesador ({1}): sistema clonado o disco de otro equipo","Windows wurde {0} installiert, vor Erscheinen des Prozessors ({1}) – System geklont oder Laufwerk aus anderem PC","Windows установлена в {0} г. — раньше выхода процессора ({1}): система клонирована или диск из другого компьютера","Windows 安装于 {0} 年，早于处理器发布（{1}）——系统被克隆或硬盘来自其他电脑");
            A("or_win_ok","Consistent with the age of the computer","Cohérent avec l'âge de l'ordinateur","Coherente con la edad del equipo","Passt zum Alter des Computers","Согласуется с возрастом компьютера","与电脑年龄相符");
            A("or_disk","Disk age","Âge du disque","Edad del disco","Alter des Laufwerks","Возраст диска","硬盘使用年限");
            // Disk age texts take three arguments: drive name {0}, usage time {1} and approximate
            // computer age {2}. The Chinese or_disk_new text names {2} before {1}, which shows
            // that indices, not positions, decide where values go.
            A("or_disk_old","{0}: in use {1}, more than the computer itself (≈ {2} y.) — the drive came from another machine","{0} : {1} d'utilisation, plus que l'ordinateur lui-même (≈ {2} ans) — disque venu d'une autre machine","{0}: {1} de uso, más que el propio equipo (≈ {2} años): el disco viene de otra máquina","{0}: {1} Betrieb, mehr als der Computer selbst (≈ {2} J.) – Laufwerk stammt aus anderem Gerät","{0}: наработка {1} — больше возраста самого компьютера (≈ {2} л.): диск пришёл из другой машины","{0}：已使用 {1}，超过电脑本身（≈ {2} 年）——硬盘来自其他机器");
            A("or_disk_new","{0}: only {1} in use for a computer of ≈ {2} y. — the drive was probably replaced","{0} : seulement {1} pour un ordinateur de ≈ {2} ans — disque probablement remplacé","{0}: solo {1} de uso en un equipo de ≈ {2} años: el disco probablemente se cambió","{0}: nur {1} Betrieb bei einem Computer von ≈ {2} J. – Laufwerk wurde wohl ersetzt","{0}: наработка всего {1} при возрасте компьютера ≈ {2} л. — диск, вероятно, заменён","{0}：电脑约 {2} 年而硬盘仅使用 {1}——硬盘可能被更换过");
            A("or_disk_ok","{0}: {1} — fits the age of the computer","{0} : {1} — correspond à l'âge de l'ordinateur","{0}: {1}, encaja con la edad del equipo","{0}: {1} – passt zum Alter des Computers","{0}: {1} — соответствует возрасту компьютера","{0}：{1}——与电脑年龄相符");
            A("or_disk_nodata","Usage time unreadable, cannot compare","Durée d'utilisation illisible, comparaison impossible","Tiempo de uso ilegible, no se puede comparar","Betriebszeit nicht lesbar, kein Vergleich möglich","Наработка не читается — сравнить нельзя","无法读取使用时间，无法比较");
            A("or_disk_retail","Drive model","Modèle du disque","Modelo del disco","Laufwerksmodell","Модель диска","硬盘型号");
            // {0} is a brand name at the start of the sentence.
            A("or_disk_retail_v","{0} is a retail brand — such drives are usually installed by an owner as an upgrade","{0} est une marque grand public — ces disques sont souvent installés lors d'une mise à niveau","{0} es una marca de venta libre: estos discos suelen instalarse al ampliar","{0} ist eine Handelsmarke – solche Laufwerke werden meist beim Aufrüsten eingebaut","{0} — розничный бренд: такие диски обычно ставят при апгрейде","{0} 为零售品牌——此类硬盘通常是升级时装入的");
            A("or_ram","Memory","Mémoire","Memoria","Arbeitsspeicher","Память","内存");
            A("or_ram_same","Identical modules: no sign of change. A replacement with a matching pair cannot be detected this way","Modules identiques : aucun signe de changement. Un remplacement par une paire identique reste indétectable","Módulos idénticos: sin señales de cambio. Un reemplazo por un par igual no se puede detectar así","Identische Module: keine Hinweise auf Änderung. Ein Austausch gegen ein gleiches Paar ist so nicht erkennbar","Модули одинаковые: признаков замены нет. Замену на такую же пару так определить нельзя","模块相同：无更换迹象。换成相同的一对无法以此判断");
            A("or_ram_one","One module: no sign of change, cannot be confirmed","Un seul module : aucun signe de changement, sans certitude","Un solo módulo: sin señales de cambio, sin confirmación","Ein Modul: keine Hinweise auf Änderung, nicht bestätigbar","Один модуль: признаков замены нет, подтвердить нельзя","单条内存：无更换迹象，无法确认");
            // Two speeds in MT/s: the running speed {0} and the processor maximum {1}. The Russian
            // text writes the unit in Cyrillic.
            A("or_ram_slow","Modules run at {0} MT/s, while this processor supports up to {1} MT/s: memory may have been replaced with slower modules (or the maker fitted slower ones)","Modules à {0} MT/s alors que ce processeur gère jusqu'à {1} MT/s : mémoire peut-être remplacée par des modules plus lents","Los módulos van a {0} MT/s y este procesador admite hasta {1} MT/s: la memoria pudo cambiarse por módulos más lentos","Module laufen mit {0} MT/s, der Prozessor unterstützt bis {1} MT/s: Speicher evtl. gegen langsamere getauscht","Модули работают на {0} МТ/с, а этот процессор поддерживает до {1} МТ/с: память могли заменить на более медленную (или производитель поставил такую)","内存运行于 {0} MT/s，而此处理器支持最高 {1} MT/s：内存可能被换成了较慢的型号（或厂商原配较慢）");
            A("or_disk_nodata_admin","Usage time not read. Run the program as administrator to compare the disk age with the computer","Durée d'utilisation non lue. Lancez le programme en administrateur pour comparer l'âge du disque","Tiempo de uso no leído. Ejecuta el programa como administrador para comparar la edad del disco","Betriebszeit nicht gelesen. Programm als Administrator starten, um das Laufwerksalter zu vergleichen","Наработка не прочитана. Запустите программу от имени администратора, чтобы сравнить возраст диска с компьютером","未读取使用时间。请以管理员身份运行程序以比较硬盘与电脑的年限");
            A("or_head_part","Not enough data to be sure","Pas assez de données pour conclure","Datos insuficientes para estar seguro","Zu wenig Daten für eine sichere Aussage","Данных недостаточно для уверенного вывода","数据不足，无法确定");
            A("or_b_part","PARTIAL CHECK","VÉRIF. PARTIELLE","COMPROBACIÓN PARCIAL","TEILPRÜFUNG","ЧАСТИЧНАЯ ПРОВЕРКА","部分检查");
            A("or_ram_speed","Memory speed","Vitesse mémoire","Velocidad de memoria","Speichertakt","Скорость памяти","内存速度");
            A("bat_dc","Worked on battery","Fonctionné sur batterie","Trabajó con batería","Akkubetrieb","Работал от батареи","电池供电时长");
            A("bat_ac","Worked on mains","Fonctionné sur secteur","Trabajó con corriente","Netzbetrieb","Работал от сети","市电供电时长");
            A("bat_since","(since {0})","(depuis {0})","(desde {0})","(seit {0})","(с {0})","（自 {0} 起）");
            A("bat_total","Laptop powered-on time (disk counter)","Durée de fonctionnement du portable (compteur du disque)","Tiempo encendido del portátil (contador del disco)","Betriebszeit des Notebooks (Laufwerkszähler)","Время работы ноутбука (по счётчику диска)","笔记本开机时长（硬盘计数器）");
            A("bat_hist_note","Windows keeps the battery history only for a limited period. The total powered-on time comes from the drive's own counter, so it restarts if the drive was replaced.","Windows ne garde l'historique de la batterie que pour une période limitée. Le temps total vient du compteur du disque : il repart à zéro si le disque a été remplacé.","Windows conserva el historial de la batería solo un tiempo limitado. El tiempo total viene del contador del disco: se reinicia si se cambió el disco.","Windows speichert den Akkuverlauf nur begrenzt. Die Gesamtzeit stammt vom Zähler des Laufwerks und beginnt bei einem Laufwerkstausch neu.","Windows хранит историю батареи ограниченное время. Общее время работы берётся из счётчика диска: если диск меняли, оно начинается заново.","Windows 只保留有限时间的电池历史。总开机时间来自硬盘自身计数器，更换硬盘后会重新计数。");
            // {0} names the component under test, and {1} is the temperature that stopped it.
            A("stress_safety","The {0} stress test was stopped automatically: temperature {1} °C is too high. Check cooling and dust, and let the computer cool down.","Le test de contrainte {0} a été arrêté automatiquement : température de {1} °C trop élevée. Vérifiez le refroidissement et la poussière, laissez refroidir l'ordinateur.","La prueba de estrés de {0} se detuvo automáticamente: temperatura de {1} °C demasiado alta. Revisa la refrigeración y el polvo y deja enfriar el equipo.","Der {0}-Stresstest wurde automatisch gestoppt: Temperatur {1} °C ist zu hoch. Kühlung und Staub prüfen, Computer abkühlen lassen.","Стресс-тест {0} остановлен автоматически: температура {1} °C слишком высокая. Проверьте охлаждение и пыль, дайте компьютеру остыть.","{0} 压力测试已自动停止：温度 {1} °C 过高。请检查散热和灰尘，让电脑冷却。");
            A("or_ram_mixed","Modules differ (maker, part, size or speed) — memory was added or replaced","Modules différents (fabricant, référence, taille ou vitesse) — mémoire ajoutée ou remplacée","Módulos distintos (fabricante, referencia, tamaño o velocidad): memoria añadida o cambiada","Module unterschiedlich (Hersteller, Typ, Größe oder Takt) – Speicher ergänzt oder ersetzt","Модули разные (производитель, партномер, объём или скорость) — память добавляли или меняли","模块不一致（厂商、型号、容量或速度）——内存被添加或更换过");
            A("or_ram_retail","Part numbers look like retail kits (Kingston, Crucial, Corsair, G.Skill…) rather than factory modules — memory was likely upgraded","Références de type kit grand public (Kingston, Crucial, Corsair, G.Skill…) — mémoire probablement mise à niveau","Referencias de kits comerciales (Kingston, Crucial, Corsair, G.Skill…): memoria probablemente ampliada","Teilenummern wie Handels-Kits (Kingston, Crucial, Corsair, G.Skill …) – Speicher wohl aufgerüstet","Партномера как у розничных комплектов (Kingston, Crucial, Corsair, G.Skill…) — память, вероятно, апгрейдили","型号像零售内存条（金士顿、英睿达、海盗船、芝奇等）——内存可能已升级");
            A("or_panel","Screen","Écran","Pantalla","Bildschirm","Экран","屏幕");
            // or_panel_new takes two years: the panel's {0} and the processor's {1}.
            A("or_panel_new","Panel made in {0}, {1} was the processor's year — the screen may have been replaced","Dalle fabriquée en {0}, processeur de {1} — écran peut-être remplacé","Panel fabricado en {0}, procesador de {1}: la pantalla pudo cambiarse","Panel von {0}, Prozessor von {1} – Display wurde evtl. getauscht","Матрица {0} г., процессор {1} г. — экран мог быть заменён","屏幕生产于 {0} 年，处理器为 {1} 年——屏幕可能更换过");
            A("or_panel_ok","Panel made in {0} — matches the computer","Dalle de {0} — correspond à l'ordinateur","Panel de {0}: coincide con el equipo","Panel von {0} – passt zum Computer","Матрица {0} г. — совпадает с компьютером","屏幕生产于 {0} 年——与电脑相符");
            A("or_head_ok","No signs of replacement found","Aucun signe de remplacement","Sin señales de cambio","Keine Hinweise auf Austausch","Признаков замены не найдено","未发现更换迹象");
            A("or_head_mod","Signs of replaced or added parts: {0}","Signes de pièces remplacées ou ajoutées : {0}","Señales de piezas cambiadas o añadidas: {0}","Hinweise auf getauschte oder ergänzte Teile: {0}","Признаки замены или добавления деталей: {0}","发现更换或新增部件的迹象：{0}");
            A("or_b_ok","LOOKS FACTORY","D'ORIGINE","DE FÁBRICA","ORIGINAL","ПОХОЖЕ НА ЗАВОД","像原装");
            A("or_b_mod","MODIFIED?","MODIFIÉ ?","¿MODIFICADO?","VERÄNDERT?","ВОЗМОЖНО МЕНЯЛОСЬ","可能改装");
            A("or_note","This is an estimate from indirect signs: the PC does not store its factory configuration. Confirm with the seller or by serial number on the maker's site.","Estimation par indices indirects : le PC ne stocke pas sa configuration d'usine. À confirmer auprès du vendeur ou via le n° de série sur le site du fabricant.","Estimación por indicios indirectos: el PC no guarda su configuración de fábrica. Confírmalo con el vendedor o por número de serie en la web del fabricante.","Schätzung anhand indirekter Hinweise: Der PC speichert seine Werkskonfiguration nicht. Beim Verkäufer oder per Seriennummer beim Hersteller bestätigen.","Это оценка по косвенным признакам: компьютер не хранит заводскую конфигурацию. Уточните у продавца или по серийному номеру на сайте производителя.","这是依据间接迹象的估计：电脑不保存出厂配置。请向卖家或在厂商网站按序列号核实。");
            A("cpu_cmp","VS TOP LAPTOP PROCESSORS","FACE AUX MEILLEURS PROCESSEURS PORTABLES","FRENTE A LOS MEJORES PROCESADORES PORTÁTILES","VS. TOP-NOTEBOOK-PROZESSOREN","СРАВНЕНИЕ С ТОПОВЫМИ НОУТБУЧНЫМИ","对比顶级笔记本处理器");
            A("cpu_you","YOU: {0}","VOUS : {0}","TÚ: {0}","SIE: {0}","ВАШ: {0}","您的：{0}");
            A("cpu_level","Level","Niveau","Nivel","Niveau","Уровень","水平");
            // cpu_level_top takes a place {0} in a top ten and a percentage {1}; cpu_level_pct
            // takes only the percentage.
            A("cpu_level_top","№ {0} among the top 10 · {1}% of the leader","N° {0} du top 10 · {1} % du leader","N.º {0} del top 10 · {1} % del líder","Platz {0} der Top 10 · {1} % des Spitzenreiters","№ {0} в топ-10 · {1} % от лидера","前十第 {0} 名 · 领先者的 {1}%");
            A("cpu_level_pct","Below the top 10 · {0}% of the leader","Hors du top 10 · {0} % du leader","Fuera del top 10 · {0} % del líder","Außerhalb der Top 10 · {0} % des Spitzenreiters","Ниже топ-10 · {0} % от лидера","未进前十 · 领先者的 {0}%");
            A("cpu_cmp_note","PassMark CPU Mark (multi-thread). Top list: cpubenchmark.net, Aug 2026; your model's score marked ≈ is a reference value.","PassMark CPU Mark (multi-thread). Top : cpubenchmark.net, août 2026 ; le score marqué ≈ est une valeur indicative.","PassMark CPU Mark (multihilo). Top: cpubenchmark.net, ago. 2026; la cifra con ≈ es orientativa.","PassMark CPU Mark (Multi-Thread). Top-Liste: cpubenchmark.net, Aug. 2026; Wert mit ≈ ist ein Richtwert.","PassMark CPU Mark (многопоточный). Топ: cpubenchmark.net, авг. 2026; значение с ≈ — ориентировочное.","PassMark CPU Mark（多线程）。榜单：cpubenchmark.net，2026 年 8 月；带 ≈ 的为参考值。");
            A("h_nodata_b","NO DATA","PAS DE DONNÉES","SIN DATOS","KEINE DATEN","НЕТ ДАННЫХ","无数据");
            A("h_nodata_admin","Detailed SSD data was not read. Run the program as administrator (right-click → Run as administrator) — then health, wear and usage time appear.","Données SSD détaillées non lues. Lancez le programme en administrateur (clic droit → Exécuter en tant qu'administrateur) : santé, usure et durée d'utilisation apparaîtront.","No se leyeron los datos detallados del SSD. Ejecuta el programa como administrador (clic derecho → Ejecutar como administrador): aparecerán salud, desgaste y tiempo de uso.","Detaillierte SSD-Daten wurden nicht gelesen. Programm als Administrator starten (Rechtsklick → Als Administrator ausführen) – dann erscheinen Zustand, Verschleiß und Betriebszeit.","Подробные данные SSD не прочитаны. Запустите программу от имени администратора (правой кнопкой → «Запуск от имени администратора») — появятся здоровье, износ и время работы.","未读取到 SSD 详细数据。请以管理员身份运行（右键 → 以管理员身份运行），即可显示健康、磨损和使用时间。");
            A("iss_ssd_crit","SSD \"{0}\" reports a warning: {1}","SSD « {0} » signale une alerte : {1}","El SSD \"{0}\" informa de un aviso: {1}","SSD \"{0}\" meldet eine Warnung: {1}","SSD «{0}» сообщает о проблеме: {1}","SSD“{0}”报告警告：{1}");
            A("li_ssd_hist","SSD history","Historique du SSD","Historial del SSD","SSD-Nutzung","История SSD","SSD 使用记录");
            // Three arguments: written amount, usage time and a power-on count. The Russian text
            // reorders the labels but keeps the indices.
            A("li_hist","{0} written · {1} · {2} power-ons","{0} écrits · {1} · {2} démarrages","{0} escritos · {1} · {2} encendidos","{0} geschrieben · {1} · {2} Einschaltvorgänge","записано {0} · наработка {1} · включений {2}","已写入 {0} · 通电 {1} · 开机 {2} 次");
            A("m_maker","Manufacturer","Fabricant","Fabricante","Hersteller","Производитель","制造商");
            A("m_part","Part number","Référence","Referencia","Teilenummer","Парт-номер","型号（料号）");
            A("m_rank","Ranks","Rangs","Rangos","Ranks","Ранговость","Rank 数");
            A("m_rated","Speed built into the module","Fréquence inscrite dans la barrette","Velocidad grabada en el módulo","Im Modul hinterlegter Takt","Частота, заложенная в модуль","模块内置频率");
            A("m_running","Running at now","Fonctionne actuellement à","Funciona ahora a","Läuft aktuell mit","Работает сейчас на","当前运行频率");
            A("m_width","Bus width","Largeur du bus","Ancho de bus","Busbreite","Разрядность шины","总线位宽");
            // Bus width, with the word for bits after {0}.
            A("m_bits","{0} bit","{0} bits","{0} bits","{0} Bit","{0} бит","{0} 位");
            A("m_ecc","Error correction","Correction d'erreurs","Corrección de errores","Fehlerkorrektur","Коррекция ошибок","纠错");
            A("m_ecc_off","none (non-ECC)","aucune (sans ECC)","ninguna (sin ECC)","keine (ohne ECC)","нет (без ECC)","无（非 ECC）");
            A("m_pmic","Power chip (PMIC)","Puce d'alimentation (PMIC)","Chip de alimentación (PMIC)","Spannungsregler (PMIC)","Контроллер питания (PMIC)","电源管理芯片 (PMIC)");
            A("m_below","The memory runs slower than the modules are rated for. Enable the XMP / EXPO profile in BIOS to get full speed.","La mémoire tourne plus lentement que la fréquence nominale des barrettes. Activez le profil XMP / EXPO dans le BIOS.","La memoria funciona más lenta de lo que admiten los módulos. Active el perfil XMP / EXPO en la BIOS.","Der Speicher läuft langsamer als die Module können. Aktivieren Sie das XMP-/EXPO-Profil im BIOS.","Память работает медленнее, чем заложено в модулях. Включите профиль XMP / EXPO в BIOS — получите полную скорость.","内存运行频率低于模块额定值。请在 BIOS 中启用 XMP / EXPO 以获得完整速度。");
            A("m_tip_h","HOW TO RAISE THE MEMORY SPEED","COMMENT AUGMENTER LA VITESSE DE LA MÉMOIRE","CÓMO SUBIR LA VELOCIDAD DE LA MEMORIA","SPEICHERTAKT ERHÖHEN","КАК ПОДНЯТЬ СКОРОСТЬ ПАМЯТИ","如何提高内存速度");
            A("m_tip_pc","1) Restart and open BIOS/UEFI (Del or F2). 2) Enable XMP (Intel) or EXPO/DOCP (AMD). 3) Save and restart. If it does not start, BIOS falls back by itself; if not, reset BIOS settings. 4) Modules of different speed run at the slowest one, so use identical modules. 5) Update BIOS if the profile is missing.","1) Redémarrez et ouvrez le BIOS/UEFI (Suppr ou F2). 2) Activez XMP (Intel) ou EXPO/DOCP (AMD). 3) Enregistrez et redémarrez. En cas d'échec, le BIOS revient seul en arrière, sinon réinitialisez le BIOS. 4) Des modules de vitesses différentes tournent à la plus lente : prenez-en des identiques. 5) Mettez le BIOS à jour si le profil manque.","1) Reinicia y entra en la BIOS/UEFI (Supr o F2). 2) Activa XMP (Intel) o EXPO/DOCP (AMD). 3) Guarda y reinicia. Si no arranca, la BIOS vuelve sola atrás; si no, restablece la BIOS. 4) Módulos de distinta velocidad funcionan a la más lenta: usa módulos iguales. 5) Actualiza la BIOS si falta el perfil.","1) Neu starten und BIOS/UEFI öffnen (Entf oder F2). 2) XMP (Intel) bzw. EXPO/DOCP (AMD) aktivieren. 3) Speichern und neu starten. Startet der PC nicht, fällt das BIOS selbst zurück, sonst BIOS zurücksetzen. 4) Module mit unterschiedlichem Takt laufen mit dem langsamsten: identische Module verwenden. 5) BIOS aktualisieren, falls das Profil fehlt.","1) Перезагрузите компьютер и войдите в BIOS/UEFI (Del или F2). 2) Включите XMP (Intel) или EXPO/DOCP (AMD). 3) Сохраните и перезагрузитесь. Если не запустится, BIOS сам откатится, иначе сбросьте настройки BIOS. 4) Планки разной скорости работают на скорости самой медленной — ставьте одинаковые. 5) Если профиля нет, обновите BIOS.","1) 重启并进入 BIOS/UEFI（Del 或 F2）。2) 开启 XMP（Intel）或 EXPO/DOCP（AMD）。3) 保存并重启。若无法启动，BIOS 会自动回退，否则重置 BIOS。4) 速度不同的内存条按最慢的运行，请使用相同的内存条。5) 若没有该选项，请更新 BIOS。");
            A("m_tip_lap","In a laptop the memory speed is often fixed by the maker: BIOS usually has no such option. What can help: 1) modules of identical speed and rating in both slots; 2) the newest BIOS from the maker's site; 3) check whether your processor supports that speed with two dual-rank modules. Do not use utilities that change memory timings from Windows.","Dans un portable, la vitesse de la mémoire est souvent fixée par le constructeur : le BIOS n'a généralement pas cette option. Pistes : 1) modules de même vitesse dans les deux emplacements ; 2) dernier BIOS du site du constructeur ; 3) vérifier que le processeur prend en charge cette vitesse. N'utilisez pas d'utilitaires qui modifient les timings depuis Windows.","En un portátil la velocidad suele venir fijada por el fabricante: la BIOS normalmente no tiene esa opción. Puede ayudar: 1) módulos de igual velocidad en ambas ranuras; 2) la BIOS más reciente del fabricante; 3) comprobar que el procesador admite esa velocidad. No uses utilidades que cambien los tiempos desde Windows.","Im Notebook ist der Speichertakt oft vom Hersteller festgelegt: Das BIOS hat meist keine solche Option. Hilfreich: 1) gleich schnelle Module in beiden Slots; 2) neuestes BIOS von der Herstellerseite; 3) prüfen, ob der Prozessor diesen Takt unterstützt. Keine Tools nutzen, die Timings unter Windows ändern.","В ноутбуке частоту памяти чаще всего задаёт производитель: в BIOS такого пункта обычно нет. Что может помочь: 1) в обоих слотах планки одинаковой скорости; 2) свежая версия BIOS с сайта производителя; 3) проверьте, что процессор поддерживает такую скорость. Не используйте утилиты, меняющие тайминги из Windows.","笔记本的内存频率通常由厂商锁定，BIOS 里一般没有此选项。可尝试：1) 两个插槽使用速度相同的内存条；2) 安装厂商网站上的最新 BIOS；3) 确认处理器支持该频率。不要使用在 Windows 下修改时序的工具。");
            A("m_health","Errors and checks","Erreurs et vérifications","Errores y comprobaciones","Fehler und Prüfungen","Ошибки и проверки","错误与检测");
            // The 90-day span is fixed inside these texts; iss_whea takes only the count of
            // reports.
            A("m_whea","Hardware error reports (90 days)","Rapports d'erreurs matérielles (90 j)","Informes de errores de hardware (90 d)","Hardwarefehler-Meldungen (90 Tage)","Отчёты об аппаратных ошибках (90 дн.)","硬件错误报告（90 天）");
            A("m_diag","Windows memory check","Test mémoire de Windows","Prueba de memoria de Windows","Windows-Speicherdiagnose","Проверка памяти Windows","Windows 内存诊断");
            // m_diag_ok and m_diag_bad append {0} after a comma.
            A("m_diag_ok","no errors, {0}","aucune erreur, {0}","sin errores, {0}","keine Fehler, {0}","ошибок нет, {0}","无错误，{0}");
            A("m_diag_bad","ERRORS FOUND, {0}","ERREURS TROUVÉES, {0}","ERRORES ENCONTRADOS, {0}","FEHLER GEFUNDEN, {0}","НАЙДЕНЫ ОШИБКИ, {0}","发现错误，{0}");
            A("m_diag_none","not run yet (our own check is in Benchmarks)","jamais lancé (notre test est dans Benchmarks)","aún no ejecutada (nuestra prueba está en Benchmarks)","noch nicht ausgeführt (unser Test: Benchmarks)","не запускалась (своя проверка — в блоке «Бенчмарки»)","尚未运行（本程序的检测在“基准测试”中）");
            A("m_spd_note","Module temperature and the full XMP / EXPO tables are stored inside the module and need a special driver to read. Shown here: what the BIOS reports about each module.","La température du module et les tables XMP / EXPO complètes sont dans la barrette et exigent un pilote spécial. Affiché : ce que le BIOS indique pour chaque barrette.","La temperatura del módulo y las tablas XMP / EXPO completas están dentro del módulo y requieren un controlador especial. Aquí se muestra lo que informa la BIOS de cada módulo.","Modultemperatur und die vollständigen XMP-/EXPO-Tabellen liegen im Modul und erfordern einen Spezialtreiber. Angezeigt wird, was das BIOS zu jedem Modul meldet.","Температура модуля и полные таблицы XMP / EXPO хранятся внутри планки и читаются только специальным драйвером. Здесь — то, что сообщает BIOS о каждом модуле.","模块温度和完整的 XMP / EXPO 表保存在模块内部，需要专用驱动读取。此处显示的是 BIOS 报告的每条内存信息。");
            A("iss_ram_slow","Memory runs at {0} MT/s, below the rated {1} MT/s (XMP / EXPO is off)","La mémoire tourne à {0} MT/s, sous la fréquence nominale de {1} MT/s (XMP / EXPO désactivé)","La memoria funciona a {0} MT/s, por debajo de los {1} MT/s nominales (XMP / EXPO desactivado)","Der Speicher läuft mit {0} MT/s, unter dem Nenntakt von {1} MT/s (XMP / EXPO aus)","Память работает на {0} MT/s, ниже паспортных {1} MT/s (XMP / EXPO выключен)","内存运行于 {0} MT/s，低于额定 {1} MT/s（XMP / EXPO 未启用）");
            A("iss_whea","Windows logged {0} hardware error reports in 90 days (possible memory, CPU or PCIe problem)","Windows a enregistré {0} rapports d'erreurs matérielles en 90 jours (problème possible de mémoire, de processeur ou de PCIe)","Windows registró {0} informes de errores de hardware en 90 días (posible problema de memoria, CPU o PCIe)","Windows hat in 90 Tagen {0} Hardwarefehler-Meldungen protokolliert (mögliches Problem: Speicher, CPU oder PCIe)","Windows записала {0} отчётов об аппаратных ошибках за 90 дней (возможна проблема памяти, процессора или PCIe)","Windows 在 90 天内记录了 {0} 条硬件错误报告（可能是内存、CPU 或 PCIe 问题）");
            A("iss_ram_diag","The Windows memory check found errors","Le test mémoire de Windows a trouvé des erreurs","La prueba de memoria de Windows encontró errores","Die Windows-Speicherdiagnose hat Fehler gefunden","Проверка памяти Windows нашла ошибки","Windows 内存诊断发现错误");
            // Two latencies marked by down and up arrows, in milliseconds. The same unit is also
            // available on its own under the key ms.
            A("sp_loaded","Latency under load: ↓ {0} ms · ↑ {1} ms","Latence en charge : ↓ {0} ms · ↑ {1} ms","Latencia bajo carga: ↓ {0} ms · ↑ {1} ms","Latenz unter Last: ↓ {0} ms · ↑ {1} ms","Задержка под нагрузкой: ↓ {0} мс · ↑ {1} мс","负载下延迟：↓ {0} 毫秒 · ↑ {1} 毫秒");
            A("sp_loss","packet loss {0}%","perte de paquets {0} %","pérdida de paquetes {0}%","Paketverlust {0} %","потери пакетов {0}%","丢包 {0}%");
            A("sp_streams","{0} connections","{0} connexions","{0} conexiones","{0} Verbindungen","соединений: {0}","{0} 个连接");
            A("sp_title","SPEED TEST","TEST DE DÉBIT","TEST DE VELOCIDAD","SPEEDTEST","СПИДТЕСТ","网速测试");
            A("sp_start","START","LANCER","INICIAR","STARTEN","ЗАПУСТИТЬ","开始");
            A("sp_again","AGAIN","RELANCER","REPETIR","ERNEUT","ЕЩЁ РАЗ","再测一次");
            A("sp_stop","STOP","ARRÊTER","DETENER","STOPP","СТОП","停止");
            A("sp_down","DOWNLOAD","RÉCEPTION","DESCARGA","DOWNLOAD","ЗАГРУЗКА","下载");
            A("sp_up","UPLOAD","ENVOI","SUBIDA","UPLOAD","ОТДАЧА","上传");
            A("sp_ping","PING","PING","PING","PING","ПИНГ","延迟");
            A("ms","ms","ms","ms","ms","мс","毫秒");
            A("sp_hint","Internet speed · Cloudflare","Débit Internet · Cloudflare","Velocidad de Internet · Cloudflare","Internet-Geschwindigkeit · Cloudflare","Скорость интернета · Cloudflare","网络速度 · Cloudflare");
            A("sp_ph_ping","Measuring ping…","Mesure du ping…","Midiendo ping…","Ping wird gemessen…","Измеряю пинг…","正在测量延迟…");
            A("sp_ph_down","Measuring download…","Mesure de la réception…","Midiendo descarga…","Download wird gemessen…","Измеряю загрузку…","正在测量下载…");
            A("sp_ph_up","Measuring upload…","Mesure de l'envoi…","Midiendo subida…","Upload wird gemessen…","Измеряю отдачу…","正在测量上传…");
            A("sp_error","No connection to the test server","Pas de connexion au serveur de test","Sin conexión con el servidor de prueba","Keine Verbindung zum Testserver","Нет связи с сервером теста","无法连接测试服务器");
            // The jitter text has no unit of its own, so {0} must carry one if needed.
            A("sp_jitter","jitter {0}","gigue {0}","jitter {0}","Jitter {0}","джиттер {0}","抖动 {0}");
            A("sp_report","Internet speed","Débit Internet","Velocidad de Internet","Internet-Geschwindigkeit","Скорость интернета","网络速度");
            A("b_note","CPU points: higher is better — compare computers in Atlas Nebula.","Points CPU : plus c'est haut, mieux c'est — comparez vos PC dans Atlas Nebula.","Puntos de CPU: cuanto más, mejor; compara equipos en Atlas Nebula.","CPU-Punkte: mehr ist besser – vergleichen Sie PCs in Atlas Nebula.","Баллы CPU: больше — лучше. Сравнивайте компьютеры в Atlas Nebula.","CPU 分数越高越好——可在 Atlas Nebula 中对比不同电脑。");
            A("b_stress_note","Stress tests run at full load until you press stop.","Les tests de stress tournent à pleine charge jusqu'à l'arrêt.","Las pruebas de estrés funcionan a plena carga hasta que pulses parar.","Stresstests laufen unter Volllast, bis Sie Stopp drücken.","Стресс-тесты грузят систему на максимум, пока не нажмёте «Стоп».","压力测试会满载运行，直到您按下停止。");
            A("b_live","Load {0}","Charge {0}","Carga {0}","Last {0}","Загрузка {0}","负载 {0}");
            // Live load and frame-rate labels, each taking one value.
            A("b_gpu_live","GPU stress · {0} FPS","Stress GPU · {0} FPS","Estrés GPU · {0} FPS","GPU-Stress · {0} FPS","Стресс GPU · {0} FPS","GPU 压力 · {0} FPS");
            A("gb_s","GB/s","Go/s","GB/s","GB/s","ГБ/с","GB/s");
            // A pair of disk speeds, {0} and {1}, with the megabyte-per-second unit written into
            // each column.
            A("disk_wr","{0} / {1} MB/s","{0} / {1} Mo/s","{0} / {1} MB/s","{0} / {1} MB/s","{0} / {1} МБ/с","{0} / {1} MB/s");
            A("b_unsupported","not supported","non pris en charge","no compatible","nicht unterstützt","не поддерживается","不支持");
            A("b_error","error","erreur","error","Fehler","ошибка","错误");
            A("b_cancelled","cancelled","annulé","cancelado","abgebrochen","отменено","已取消");
            A("b_nospace","not enough space","espace insuffisant","espacio insuficiente","zu wenig Platz","мало места","空间不足");
            A("gpu_title","Atlas Nebula — 3D test · {0} FPS · Esc to exit","Atlas Nebula — test 3D · {0} FPS · Échap pour quitter","Atlas Nebula — prueba 3D · {0} FPS · Esc para salir","Atlas Nebula — 3D-Test · {0} FPS · Esc zum Beenden","Атлас Небула — 3D-тест · {0} FPS · Esc — выход","Atlas Nebula — 3D 测试 · {0} FPS · Esc 退出");
            // Window titles for the 3D tests: gpu_title takes a frame rate, and gpu_stress_title
            // also takes a second value {1}.
            A("gpu_stress_title","Atlas Nebula — GPU stress · {0} FPS · {1} · Esc to stop","Atlas Nebula — stress GPU · {0} FPS · {1} · Échap pour arrêter","Atlas Nebula — estrés GPU · {0} FPS · {1} · Esc para parar","Atlas Nebula — GPU-Stress · {0} FPS · {1} · Esc zum Stoppen","Атлас Небула — стресс GPU · {0} FPS · {1} · Esc — стоп","Atlas Nebula — GPU 压力 · {0} FPS · {1} · Esc 停止");
            A("li_bcpu","CPU benchmark","Benchmark CPU","Benchmark CPU","CPU-Benchmark","Бенчмарк процессора","CPU 跑分");
            // Two benchmark results: single-thread {0} and all-threads {1}.
            A("li_bcpu_v","{0} (1 thread) / {1} (all threads)","{0} (1 thread) / {1} (tous)","{0} (1 hilo) / {1} (todos)","{0} (1 Thread) / {1} (alle)","{0} (1 поток) / {1} (все потоки)","{0}（单线程）/ {1}（多线程）");
            A("li_bram","Memory speed","Vitesse mémoire","Velocidad de memoria","Speichertempo","Скорость памяти","内存速度");
            A("li_bdisk","Drive speed (write / read)","Vitesse disque (écriture / lecture)","Velocidad de disco (escritura / lectura)","Laufwerkstempo (Schreiben / Lesen)","Скорость диска (запись / чтение)","磁盘速度（写入 / 读取）");
            A("li_bgpu","3D test (720p)","Test 3D (720p)","Prueba 3D (720p)","3D-Test (720p)","3D-тест (720p)","3D 测试（720p）");
            A("bn_mem","Memory · error check","Mémoire · recherche d'erreurs","Memoria · búsqueda de errores","Speicher · Fehlertest","Память · поиск ошибок","内存 · 错误检测");
            A("mt_ok","no errors · {0}","aucune erreur · {0}","sin errores · {0}","keine Fehler · {0}","ошибок нет · {0}","无错误 · {0}");
            A("mt_err","ERRORS: {0}","ERREURS : {0}","ERRORES: {0}","FEHLER: {0}","ОШИБКИ: {0}","错误：{0}");
            A("li_bmem","Memory error check","Test d'erreurs mémoire","Prueba de errores de memoria","Speicher-Fehlertest","Проверка памяти на ошибки","内存错误检测");
            A("st_temps","Temperature sensors","Capteurs de température","Sensores de temperatura","Temperatursensoren","Датчики температуры","温度传感器");
            A("sec_temps","TEMPERATURES","TEMPÉRATURES","TEMPERATURAS","TEMPERATUREN","ТЕМПЕРАТУРЫ","温度");
            // Identical in every column; the P and E letters stay untranslated.
            A("pe_cores","{0}P + {1}E","{0}P + {1}E","{0}P + {1}E","{0}P + {1}E","{0}P + {1}E","{0}P + {1}E");
            A("core_types","Core types","Types de cœurs","Tipos de núcleos","Kerntypen","Типы ядер","核心类型");
            A("core_types_v","{0} performance (P) · {1} efficient (E)","{0} performance (P) · {1} efficaces (E)","{0} de rendimiento (P) · {1} eficientes (E)","{0} Performance (P) · {1} Effizienz (E)","{0} производительных (P) · {1} энергоэффективных (E)","{0} 个性能核 (P) · {1} 个能效核 (E)");
            // Three counts: P-cores, E-cores and threads.
            A("li_pe","{0} P-cores + {1} E-cores, {2} threads","{0} cœurs P + {1} cœurs E, {2} threads","{0} núcleos P + {1} núcleos E, {2} hilos","{0} P-Kerne + {1} E-Kerne, {2} Threads","{0} P-ядер + {1} E-ядер, {2} потоков","{0} 性能核 + {1} 能效核，{2} 线程");
            A("kind_p","P-CORES · PERFORMANCE","CŒURS P · PERFORMANCE","NÚCLEOS P · RENDIMIENTO","P-KERNE · PERFORMANCE","P-ЯДРА · ПРОИЗВОДИТЕЛЬНЫЕ","性能核 (P)");
            A("kind_e","E-CORES · EFFICIENT","CŒURS E · EFFICACES","NÚCLEOS E · EFICIENTES","E-KERNE · EFFIZIENZ","E-ЯДРА · ЭНЕРГОЭФФЕКТИВНЫЕ","能效核 (E)");
            A("kind_c","CORES · LIVE LOAD","CŒURS · CHARGE EN DIRECT","NÚCLEOS · CARGA EN VIVO","KERNE · LIVE-AUSLASTUNG","ЯДРА · ЗАГРУЗКА В РЕАЛЬНОМ ВРЕМЕНИ","核心 · 实时负载");
            A("tz_cpu","Processor (thermal zone)","Processeur (zone thermique)","Procesador (zona térmica)","Prozessor (Thermalzone)","Процессор (термозона)","处理器（热区）");
            A("tz_gpu","Graphics (thermal zone)","Graphique (zone thermique)","Gráficos (zona térmica)","Grafik (Thermalzone)","Графика (термозона)","显卡（热区）");
            A("tz_bat","Battery","Batterie","Batería","Akku","Батарея","电池");
            A("tz_skin","Chassis","Boîtier","Chasis","Gehäuse","Корпус","机身");
            A("tz_pch","Chipset","Chipset","Chipset","Chipsatz","Чипсет","芯片组");
            // {0} follows the words for thermal zone.
            A("tz_zone","Thermal zone {0}","Zone thermique {0}","Zona térmica {0}","Thermalzone {0}","Термозона {0}","热区 {0}");
            // Four readings on one line: load, clock in MHz, power in watts, and fan. Units are
            // written into each column, with Cyrillic units in Russian.
            A("gpu_line","load {0} · {1} MHz · {2} W · fan {3}","charge {0} · {1} MHz · {2} W · ventilateur {3}","carga {0} · {1} MHz · {2} W · ventilador {3}","Last {0} · {1} MHz · {2} W · Lüfter {3}","загрузка {0} · {1} МГц · {2} Вт · вентилятор {3}","负载 {0} · {1} MHz · {2} W · 风扇 {3}");
            A("no_sensors","Windows does not report any temperature sensors on this computer. Run as administrator for more.","Windows ne signale aucun capteur de température. Lancez en administrateur pour en voir plus.","Windows no informa sensores de temperatura. Ejecuta como administrador para ver más.","Windows meldet keine Temperatursensoren. Als Administrator starten für mehr.","Windows не отдаёт датчиков температуры на этом компьютере. От имени администратора их может быть больше.","Windows 未报告温度传感器。以管理员身份运行可查看更多。");
            A("core_temp_note","Per-core temperatures need a kernel sensor driver, which Windows blocks — all available sensors are shown.","Les températures par cœur exigent un pilote que Windows bloque — tous les capteurs disponibles sont affichés.","Las temperaturas por núcleo requieren un controlador que Windows bloquea; se muestran todos los sensores disponibles.","Temperaturen je Kern erfordern einen Treiber, den Windows blockiert – alle verfügbaren Sensoren werden gezeigt.","Температуры отдельных ядер требуют драйвера-датчика, который Windows блокирует, — показаны все доступные датчики.","单核温度需要内核传感器驱动，Windows 会阻止——此处显示所有可用传感器。");
            A("at_scan","at scan","lors de l'analyse","al escanear","beim Scan","при сканировании","扫描时");
            A("copyright","© {0} hwcheck.example · All rights belong to the site's author","© {0} hwcheck.example · Tous droits réservés à l'auteur du site","© {0} hwcheck.example · Todos los derechos pertenecen al autor del sitio","© {0} hwcheck.example · Alle Rechte liegen beim Autor der Website","© {0} hwcheck.example · Все права принадлежат автору сайта","© {0} hwcheck.example · 版权归网站作者所有");
            // Report header labels without placeholders.
            A("rep_title","ATLAS NEBULA — hardware report","ATLAS NEBULA — rapport matériel","ATLAS NEBULA — informe de hardware","ATLAS NEBULA — Hardwarebericht","АТЛАС НЕБУЛА — отчёт о железе","ATLAS NEBULA — 硬件报告");
            A("rep_computer","Computer","Ordinateur","Equipo","Computer","Компьютер","计算机");
            A("rep_mode","Mode","Mode","Modo","Modus","Режим","模式");
            A("rep_date","Date","Date","Fecha","Datum","Дата","日期");
            A("rep_health","Health","État","Estado","Zustand","Состояние","状态");
            A("rep_made","Created with Atlas Nebula.","Créé avec Atlas Nebula.","Creado con Atlas Nebula.","Erstellt mit Atlas Nebula.","Создано программой «Атлас Небула».","由 Atlas Nebula 生成。");
            // Returning true sets _init once every row is registered. An exception during any A
            // call would surface as a type initialization failure of the whole class.
            return true;
        }
    }
}
