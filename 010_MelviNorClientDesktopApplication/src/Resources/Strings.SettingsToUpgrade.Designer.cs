namespace MelviNor.Client.Desktop.Application.Resources {
    using System;
    
    
    public partial class Strings {

        /// <summary>
        ///   Label of FileSend Profile Photo CheckBox in Settings.
        /// </summary>
        public static string Settings_VideoAudio_SendProfPic_Label {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_SendProfPic_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of "Show next time" checkbox in Settings. It's not "Click &quot;Test Camera&quot; button..." because there is too wide space to indicate required text.
        /// </summary>
        public static string Settings_VideoAudio_ShowWindowNextTime {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_ShowWindowNextTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   "&quot;Test Mic&quot;" in &quot;Settings_VideoAudio_ShowWindowNextTime&quot;.
        /// </summary>
        public static string Settings_VideoAudio_TestMic {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_TestMic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   "&quot;Test Speaker&quot;" in &quot;Settings_VideoAudio_ShowWindowNextTime&quot;.
        /// </summary>
        public static string Settings_VideoAudio_TestSpeaker {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_TestSpeaker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of button for playing speaker test tone in Settings.
        /// </summary>
        public static string Settings_VideoAudio_TestSpeakerStop {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_TestSpeakerStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Window title of VideoAudio Settings.
        /// </summary>
        public static string Settings_VideoAudio_WindowTitle {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_WindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of microphone device in settings.
        /// </summary>
        public static string Settings_Vidyo_Device_Microphone {
            get {
                return ResourceManager.GetString("Settings_Vidyo_Device_Microphone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of speaker device in settings.
        /// </summary>
        public static string Settings_Vidyo_Device_Speaker {
            get {
                return ResourceManager.GetString("Settings_Vidyo_Device_Speaker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Message of VidyoLocation.
        /// </summary>
        public static string Settings_VidyoLocation {
            get {
                return ResourceManager.GetString("Settings_VidyoLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error message for Vidyo.
        /// </summary>
        public static string Settings_VidyoQuality {
            get {
                return ResourceManager.GetString("Settings_VidyoQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of Quality High Button of VidyoSettings.
        /// </summary>
        public static string Settings_VidyoQualityHigh {
            get {
                return ResourceManager.GetString("Settings_VidyoQualityHigh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of Quality 2 Button of VidyoSettings.
        /// </summary>
        public static string Settings_VidyoQualityNormal {
            get {
                return ResourceManager.GetString("Settings_VidyoQualityNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of Quality Slow Button of VidyoSettings.
        /// </summary>
        public static string Settings_VidyoQualitySlow {
            get {
                return ResourceManager.GetString("Settings_VidyoQualitySlow", resourceCulture);
            }
        }

        /// <summary>
        ///   WebProxy setting in Video/Audio Settings.
        /// </summary>
        public static string Settings_WebProxy {
            get {
                return ResourceManager.GetString("Settings_WebProxy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プレゼンターに選ばれていない時にPDFを共有ボタンを押した時に出す警告文.
        /// </summary>
        public static string ShareForbiddenLabelText {
            get {
                return ResourceManager.GetString("ShareForbiddenLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カレンダー画面で全てのヒントを表示するチェックボックスのラベル.
        /// </summary>
        public static string ShowAllHints {
            get {
                return ResourceManager.GetString("ShowAllHints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   "Display&quot; in &quot;Show next time display&quot;.
        /// </summary>
        public static string ShowNext_Display {
            get {
                return ResourceManager.GetString("ShowNext_Display", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SIZE表記（バイト）.
        /// </summary>
        public static string SIZE {
            get {
                return ResourceManager.GetString("SIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vidyo SDKのランタイムがソフトウェアレンダリング設定をサポートしていないことを示します.
        /// </summary>
        public static string SoftwareRenderingOnlyLable {
            get {
                return ResourceManager.GetString("SoftwareRenderingOnlyLable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of Speaker Button in the second line of AudioVideo Window.
        /// </summary>
        public static string SpeakerButton_Tooltip {
            get {
                return ResourceManager.GetString("SpeakerButton_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of Speaker Mute the line just below Speaker ON/OFF.
        /// </summary>
        public static string SpeakerMute {
            get {
                return ResourceManager.GetString("SpeakerMute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error message when speakers have problems inside AudioVideo Window.
        /// </summary>
        public static string SpeakersAreNotWorking {
            get {
                return ResourceManager.GetString("SpeakersAreNotWorking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of Speaker Volume Index in AudioVideo Window.
        /// </summary>
        public static string SpeakerVolume {
            get {
                return ResourceManager.GetString("SpeakerVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Instruction message when selecting speaker volume in AudioVideo Window.
        /// </summary>
        public static string SpeakerVolume_Tooltip {
            get {
                return ResourceManager.GetString("SpeakerVolume_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スピード表記.
        /// </summary>
        public static string SPEED {
            get {
                return ResourceManager.GetString("SPEED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Stop Word.
        /// </summary>
        public static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Word after adding tag button pressed.
        /// </summary>
        public static string SuccessfullyAddedGuesLabelText {
            get {
                return ResourceManager.GetString("SuccessfullyAddedGuesLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:部屋調査回答をする際に、アンケートに存在しないアンケート回答IDが渡され、アンケートが存在しなかった場合、表示する。.
        /// </summary>
        public static string Survey_Answer_Err_406 {
            get {
                return ResourceManager.GetString("Survey_Answer_Err_406", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:部屋調査回答をする際に、アンケートが未実施状態ではない場合、表示する。.
        /// </summary>
        public static string Survey_Answer_Err_413 {
            get {
                return ResourceManager.GetString("Survey_Answer_Err_413", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答画面に表示。選択肢の最大設定を満たさない場合に表示。.
        /// </summary>
        public static string Survey_Answer_MaxSelectableOption {
            get {
                return ResourceManager.GetString("Survey_Answer_MaxSelectableOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答画面に表示。選択肢が選ばれていない場合に表示。.
        /// </summary>
        public static string Survey_Answer_NoOptionSelected {
            get {
                return ResourceManager.GetString("Survey_Answer_NoOptionSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答画面に表示。回答が登録されたことを知らせるメッセージ。データベースに回答が挿入されたとき。.
        /// </summary>
        public static string Survey_Answer_Submitted {
            get {
                return ResourceManager.GetString("Survey_Answer_Submitted", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答ボタン.
        /// </summary>
        public static string Survey_Btn_CheckOutMeetingSurvey {
            get {
                return ResourceManager.GetString("Survey_Btn_CheckOutMeetingSurvey", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:結果表示画面の閉じるボタンに表示。.
        /// </summary>
        public static string Survey_Btn_CloseResults {
            get {
                return ResourceManager.GetString("Survey_Btn_CloseResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成ボタン
        ///回答画面に表示する。アンケートがデータベースに挿入できたとき表示.
        /// </summary>
        public static string Survey_Btn_Create {
            get {
                return ResourceManager.GetString("Survey_Btn_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:結果表示画面のダウンロードボタンに表示。.
        /// </summary>
        public static string Survey_Btn_DownloadResult {
            get {
                return ResourceManager.GetString("Survey_Btn_DownloadResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:終了ボタン
        ///回答画面に表示する。進行中のアンケートを終了させるボタン.
        /// </summary>
        public static string Survey_Btn_EndSurvey {
            get {
                return ResourceManager.GetString("Survey_Btn_EndSurvey", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答画面に表示する。ボタンクリックでメニュー画面に戻ることができる。.
        /// </summary>
        public static string Survey_Btn_Order {
            get {
                return ResourceManager.GetString("Survey_Btn_Order", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答画面に表示する。クリックで回答リセット確認ダイアログを表示する.
        /// </summary>
        public static string Survey_Btn_ResetAnswers {
            get {
                return ResourceManager.GetString("Survey_Btn_ResetAnswers", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:結果表示画面の結果概要ボタンに表示。.
        /// </summary>
        public static string Survey_Btn_ResultSummary {
            get {
                return ResourceManager.GetString("Survey_Btn_ResultSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答画面に表示する。クリックで結果発表する.
        ///トグルボタンに表示する。結果発表のon/off.
        /// </summary>
        public static string Survey_Btn_ShowResultsToEveryone {
            get {
                return ResourceManager.GetString("Survey_Btn_ShowResultsToEveryone", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:結果画面上のボタンのラベル
        ///クリックでアンケートを始める.
        /// </summary>
        public static string Survey_Btn_StartSurvey {
            get {
                return ResourceManager.GetString("Survey_Btn_StartSurvey", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO: 保存ボタン
        ///回答画面に表示する。アンケートがデータベースに挿入できたとき表示.
        /// </summary>
        public static string Survey_Btn_Update {
            get {
                return ResourceManager.GetString("Survey_Btn_Update", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートを会議で作成した場合、回答画面に表示するメッセージ.
        /// </summary>
        public static string Survey_Dialog_AskSaveMeeting {
            get {
                return ResourceManager.GetString("Survey_Dialog_AskSaveMeeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートを部屋で作成した場合、回答画面に表示するメッセージ.
        /// </summary>
        public static string Survey_Dialog_AskSaveRoom {
            get {
                return ResourceManager.GetString("Survey_Dialog_AskSaveRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケート削除するかの確認ダイアログのテキスト.
        /// </summary>
        public static string Survey_Dialog_ConfirmDelete {
            get {
                return ResourceManager.GetString("Survey_Dialog_ConfirmDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートをリセットするかの確認ダイアログのテキスト.
        /// </summary>
        public static string Survey_Dialog_ConfirmResetAnswer {
            get {
                return ResourceManager.GetString("Survey_Dialog_ConfirmResetAnswer", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートを終了させるとき、エラーが発生した時にメッセージボックスに表示する。.
        /// </summary>
        public static string Survey_End_Err {
            get {
                return ResourceManager.GetString("Survey_End_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートから回答またはページを離れるときのエラーメッセージのタイトルや、.
        ///アンケート終了のタイトルとして表示する。.
        /// </summary>
        public static string Survey_Err_401 {
            get {
                return ResourceManager.GetString("Survey_Err_401", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:部屋調査回答をする際に、アンケートが締め切りの場合、表示する。.
        /// </summary>
        public static string Survey_Err_403 {
            get {
                return ResourceManager.GetString("Survey_Err_403", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:サーバーからのエラーで、原因不明時のエラーメッセージのタイトルとして表示する。.
        /// </summary>
        public static string Survey_Err_500 {
            get {
                return ResourceManager.GetString("Survey_Err_500", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:結果表示画面に表示している選択肢をダウンロードする場合、回答済みの場合のフォーマットで返す。.
        /// </summary>
        public static string Survey_ExportType_AnswerFormat {
            get {
                return ResourceManager.GetString("Survey_ExportType_AnswerFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:結果表示画面に表示している選択肢をダウンロードする場合、１つの選択肢しかダウンロードできない場合のフォーマットで返す。.
        /// </summary>
        public static string Survey_ExportType_OneColumn {
            get {
                return ResourceManager.GetString("Survey_ExportType_OneColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:結果表示画面に表示している選択肢をダウンロードする場合、テキスト入力が存在する場合のフォーマットで返す。.
        /// </summary>
        public static string Survey_ExportType_Selection {
            get {
                return ResourceManager.GetString("Survey_ExportType_Selection", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:結果表示画面に表示している選択肢をダウンロードする場合、複数の選択肢からダウンロードする場合のフォーマットで返す。.
        /// </summary>
        public static string Survey_ExportType_SeveralColumns {
            get {
                return ResourceManager.GetString("Survey_ExportType_SeveralColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートで選択肢を結果データとしてダウンロードする際に使われるファイル名のフォーマット.
        /// </summary>
        public static string Survey_FileName_Format {
            get {
                return ResourceManager.GetString("Survey_FileName_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:会議外アンケート実施、終了メッセージであるグループに表示する。
        ///ボタンクリックでメニュー画面に戻ることができる。.
        /// </summary>
        public static string Survey_Group_ReturnMainScreen {
            get {
                return ResourceManager.GetString("Survey_Group_ReturnMainScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:会議中に表示されるメッセージ.
        /// </summary>
        public static string Survey_InsideMeeting {
            get {
                return ResourceManager.GetString("Survey_InsideMeeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:ラベルボックスに表示する。ユーザー作成アンケートのためあとは任意の色になる。多数決には文字色も合わせて変更.
        /// </summary>
        public static string Survey_Label {
            get {
                return ResourceManager.GetString("Survey_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答終了後の画面で発言許可トグルボタンに書かれるラベル.
        /// </summary>
        public static string Survey_Label_AcceptAnswer {
            get {
                return ResourceManager.GetString("Survey_Label_AcceptAnswer", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO: ラベルとして表示される「Answer」
        ///回答画面に表示する。テキスト入力欄の見出しのラベル.
        /// </summary>
        public static string Survey_Label_Answer {
            get {
                return ResourceManager.GetString("Survey_Label_Answer", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答画面に表示する。選択肢の上に表示する。.
        /// </summary>
        public static string Survey_Label_Choices {
            get {
                return ResourceManager.GetString("Survey_Label_Choices", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成画面左に表示。オプション設定のラベル.
        /// </summary>
        public static string Survey_Label_CreateOptions {
            get {
                return ResourceManager.GetString("Survey_Label_CreateOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成画面に表示。概要を入力するタイトルのラベル.
        /// </summary>
        public static string Survey_Label_Description {
            get {
                return ResourceManager.GetString("Survey_Label_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートの選択肢数が2個以下の場合の結果表示画面に表示する横軸表示に使用する。.
        /// </summary>
        public static string Survey_Label_Graph_XAxis {
            get {
                return ResourceManager.GetString("Survey_Label_Graph_XAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:グラフ化する際の縦軸表示テキスト.
        /// </summary>
        public static string Survey_Label_Graph_YAxis {
            get {
                return ResourceManager.GetString("Survey_Label_Graph_YAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:結果表示画面に表示する。回答をグラフする際に使用する概要タイトル.
        /// </summary>
        public static string Survey_Label_GraphTitle {
            get {
                return ResourceManager.GetString("Survey_Label_GraphTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成画面の「No text input」トグルボタンのわきに表示する。オンで入力可能。.
        /// </summary>
        public static string Survey_Label_HasTextInput {
            get {
                return ResourceManager.GetString("Survey_Label_HasTextInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:テキスト入力欄の割合を表すラベル.
        /// </summary>
        public static string Survey_Label_List {
            get {
                return ResourceManager.GetString("Survey_Label_List", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成画面の回答最大許可数を表示する.
        /// </summary>
        public static string Survey_Label_MaxSelectableOptions {
            get {
                return ResourceManager.GetString("Survey_Label_MaxSelectableOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成画面の「No text input」トグルボタンのわきに表示する。オフでテキスト入力不可.
        /// </summary>
        public static string Survey_Label_NoTextInput {
            get {
                return ResourceManager.GetString("Survey_Label_NoTextInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成画面に表示する。アンケートの回答の選択肢のラベル.
        /// </summary>
        public static string Survey_Label_Options {
            get {
                return ResourceManager.GetString("Survey_Label_Options", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成画面のアンケートタイトル入力欄のラベル.
        /// </summary>
        public static string Survey_Label_Title {
            get {
                return ResourceManager.GetString("Survey_Label_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートを会議外で行った場合に表示する。.
        /// </summary>
        public static string Survey_OutsideMeeting {
            get {
                return ResourceManager.GetString("Survey_OutsideMeeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートの型選択に表示する。.
        /// </summary>
        public static string Survey_SelectType {
            get {
                return ResourceManager.GetString("Survey_SelectType", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートを開始するとき、エラーが発生した時にメッセージボックスに表示する。.
        /// </summary>
        public static string Survey_Start_Err {
            get {
                return ResourceManager.GetString("Survey_Start_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートを終了するとき、エラーが発生した時にメッセージボックスに表示する。.
        /// </summary>
        public static string Survey_Summary_Err_Close {
            get {
                return ResourceManager.GetString("Survey_Summary_Err_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:アンケートを開始するとき、エラーが発生した時にメッセージボックスに表示する。.
        /// </summary>
        public static string Survey_Summary_Err_Open {
            get {
                return ResourceManager.GetString("Survey_Summary_Err_Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成画面に表示。概要を入力する際に消える透かし文字.
        /// </summary>
        public static string Survey_TextWaterMark_Description {
            get {
                return ResourceManager.GetString("Survey_TextWaterMark_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:作成画面に表示。アンケートのタイトルを入力する際に消える透かし文字.
        /// </summary>
        public static string Survey_TextWaterMark_Title {
            get {
                return ResourceManager.GetString("Survey_TextWaterMark_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答後の画面で匿名か非匿名かのトグルボタンのラベル.
        /// </summary>
        public static string Survey_ToggleLabel_ForAnonymous {
            get {
                return ResourceManager.GetString("Survey_ToggleLabel_ForAnonymous", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答終了後の画面で全員が見るか或いは進行役のみが見るかのトグルボタンのラベル.
        /// </summary>
        public static string Survey_ToggleLabel_ForEveryone {
            get {
                return ResourceManager.GetString("Survey_ToggleLabel_ForEveryone", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答終了後の画面で全員が見るか或いは進行役のみが見るかのトグルボタンのラベル.
        /// </summary>
        public static string Survey_ToggleLabel_ForFacilitator {
            get {
                return ResourceManager.GetString("Survey_ToggleLabel_ForFacilitator", resourceCulture);
            }
        }
        
        /// <summary>
        ///INFO:回答後の画面で匿名か非匿名かのトグルボタンのラベル.
        /// </summary>
        public static string Survey_ToggleLabel_ForNonAnonymous {
            get {
                return ResourceManager.GetString("Survey_ToggleLabel_ForNonAnonymous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   強制追従ボタンラベルのテキスト.
        /// </summary>
        public static string SyncPresenter {
            get {
                return ResourceManager.GetString("SyncPresenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ノートをエクスポートできないPDFをエクスポートした場合に表示するメッセージ.
        /// </summary>
        public static string SystemDocument_NoteExport_Err {
            get {
                return ResourceManager.GetString("SystemDocument_NoteExport_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンテンツのタイトル。イベントログに使われます.
        /// </summary>
        public static string SystemDocument_Title {
            get {
                return ResourceManager.GetString("SystemDocument_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   部屋の最大同時接続数に達した時のシステムメッセージ.
        /// </summary>
        public static string SystemNotification_MeetingConcurrentConnectionLimitExceeded {
            get {
                return ResourceManager.GetString("SystemNotification_MeetingConcurrentConnectionLimitExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   テナントの最大同時接続数に達した時のシステムメッセージ.
        /// </summary>
        public static string SystemNotification_TenantConcurrentConnectionLimitExceeded {
            get {
                return ResourceManager.GetString("SystemNotification_TenantConcurrentConnectionLimitExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Word of CleaAll in Tag edit box.
        /// </summary>
        public static string Tag_ClearAll {
            get {
                return ResourceManager.GetString("Tag_ClearAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Word of Tag Label.
        /// </summary>
        public static string Tag_Label {
            get {
                return ResourceManager.GetString("Tag_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error Message of Tag.
        /// </summary>
        public static string Tag_NotExistError {
            get {
                return ResourceManager.GetString("Tag_NotExistError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of no Tag Label.
        /// </summary>
        public static string Tag_NotSelected {
            get {
                return ResourceManager.GetString("Tag_NotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of selected taglabel title.
        /// </summary>
        public static string Tag_SelectedTagLabel {
            get {
                return ResourceManager.GetString("Tag_SelectedTagLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Select Tag Label.
        /// </summary>
        public static string Tag_SelectTag {
            get {
                return ResourceManager.GetString("Tag_SelectTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Targets.
        /// </summary>
        public static string Targets {
            get {
                return ResourceManager.GetString("Targets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   テナント容量を超えているとき.
        /// </summary>
        public static string TenantDiskSpaceLimitExceeded {
            get {
                return ResourceManager.GetString("TenantDiskSpaceLimitExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of I agree checkbox in the term of service screen.
        /// </summary>
        public static string TermsOfService_IAgree {
            get {
                return ResourceManager.GetString("TermsOfService_IAgree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text in the term of service screen.
        /// </summary>
        public static string TermsOfService_LicenseAgreement {
            get {
                return ResourceManager.GetString("TermsOfService_LicenseAgreement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   内容を変えるときはインストーラ側も変える必要があります.
        /// </summary>
        public static string TermsOfService_LicenseAgreementContent {
            get {
                return ResourceManager.GetString("TermsOfService_LicenseAgreementContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text in the term of service screen.
        /// </summary>
        public static string TermsOfService_SendingAcceptance {
            get {
                return ResourceManager.GetString("TermsOfService_SendingAcceptance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラーメッセージ文字数限界のテキスト.
        /// </summary>
        public static string TextCountLimitError {
            get {
                return ResourceManager.GetString("TextCountLimitError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カレンダー上で今日の日付をあらわす語（一文字過不足なく何か入っていれば機能します）.
        /// </summary>
        public static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カレンダー上で明日の日付をあらわす語（一文字過不足なく何か入っていれば機能します）.
        /// </summary>
        public static string Tomorrow {
            get {
                return ResourceManager.GetString("Tomorrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Always displayed laser pointer checkbox in toolbar menu.
        /// </summary>
        public static string Toolbar_AlwaysShowLaserpointer_Label {
            get {
                return ResourceManager.GetString("Toolbar_AlwaysShowLaserpointer_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Title of Auto Shape Settings of Toolbar Menu.
        /// </summary>
        public static string Toolbar_AutoShape_Label {
            get {
                return ResourceManager.GetString("Toolbar_AutoShape_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Title of where toolbar will be docked.
        /// </summary>
        public static string Toolbar_DockLocationTitle_Label {
            get {
                return ResourceManager.GetString("Toolbar_DockLocationTitle_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Toolbar dock position text "bottom".
        /// </summary>
        public static string Toolbar_DockPosition_Bottom {
            get {
                return ResourceManager.GetString("Toolbar_DockPosition_Bottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Toolbar dock position text "left".
        /// </summary>
        public static string Toolbar_DockPosition_Left {
            get {
                return ResourceManager.GetString("Toolbar_DockPosition_Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Toolbar dock position text "right".
        /// </summary>
        public static string Toolbar_DockPosition_Right {
            get {
                return ResourceManager.GetString("Toolbar_DockPosition_Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Toolbar dock position text "top".
        /// </summary>
        public static string Toolbar_DockPosition_Top {
            get {
                return ResourceManager.GetString("Toolbar_DockPosition_Top", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of floating toolbar section on toolbar options.
        /// </summary>
        public static string Toolbar_FloatingLabel {
            get {
                return ResourceManager.GetString("Toolbar_FloatingLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Message in submenu of toolbar.
        /// </summary>
        public static string Toolbar_SubMenu_Tooltip {
            get {
                return ResourceManager.GetString("Toolbar_SubMenu_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Label of transparency on toolbar options.
        /// </summary>
        public static string Toolbar_TransparencyLabel {
            get {
                return ResourceManager.GetString("Toolbar_TransparencyLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip of ActualSizeSetting Notification.
        /// </summary>
        public static string ToolTip_ActualSizeSetting {
            get {
                return ResourceManager.GetString("ToolTip_ActualSizeSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for adding page button.
        /// </summary>
        public static string ToolTip_AddPage {
            get {
                return ResourceManager.GetString("ToolTip_AddPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Application button in Toolbar.
        /// </summary>
        public static string ToolTip_AppShareButton {
            get {
                return ResourceManager.GetString("ToolTip_AppShareButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for Book button.
        /// </summary>
        public static string ToolTip_BookReader {
            get {
                return ResourceManager.GetString("ToolTip_BookReader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for sending writing one layer forward.
        /// </summary>
        public static string ToolTip_BringForward {
            get {
                return ResourceManager.GetString("ToolTip_BringForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for sending writing to the top layer.
        /// </summary>
        public static string ToolTip_BringToFront {
            get {
                return ResourceManager.GetString("ToolTip_BringToFront", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for clear all button.
        /// </summary>
        public static string ToolTip_ClearAll {
            get {
                return ResourceManager.GetString("ToolTip_ClearAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Collabo button in Toolbar.
        /// </summary>
        public static string ToolTip_CollaboButton {
            get {
                return ResourceManager.GetString("ToolTip_CollaboButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for sharing confidential file.
        /// </summary>
        public static string ToolTip_ConfidentialFile {
            get {
                return ResourceManager.GetString("ToolTip_ConfidentialFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Content button in Toolbar.
        /// </summary>
        public static string ToolTip_ContentButton {
            get {
                return ResourceManager.GetString("ToolTip_ContentButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tootip text of copy button.
        /// </summary>
        public static string ToolTip_Copy {
            get {
                return ResourceManager.GetString("ToolTip_Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ツールチップテキスト： 「切り取り」.
        /// </summary>
        public static string ToolTip_Cut {
            get {
                return ResourceManager.GetString("ToolTip_Cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tootip text of delete button.
        /// </summary>
        public static string ToolTip_Delete {
            get {
                return ResourceManager.GetString("ToolTip_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Document button in Toolbar.
        /// </summary>
        public static string Tooltip_DocumentButton {
            get {
                return ResourceManager.GetString("Tooltip_DocumentButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for end preview mode.
        /// </summary>
        public static string ToolTip_EndPreviewMode {
            get {
                return ResourceManager.GetString("ToolTip_EndPreviewMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for eraser button.
        /// </summary>
        public static string ToolTip_Eraser {
            get {
                return ResourceManager.GetString("ToolTip_Eraser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   From Capture.
        /// </summary>
        public static string ToolTip_FromCapture {
            get {
                return ResourceManager.GetString("ToolTip_FromCapture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   From Upload Image File.
        /// </summary>
        public static string ToolTip_FromUploadImageFile {
            get {
                return ResourceManager.GetString("ToolTip_FromUploadImageFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for footnote hiding.
        /// </summary>
        public static string ToolTip_HideFootnote {
            get {
                return ResourceManager.GetString("ToolTip_HideFootnote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Toolbar.
        /// </summary>
        public static string ToolTip_HideMenuButton {
            get {
                return ResourceManager.GetString("ToolTip_HideMenuButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for highlighter button.
        /// </summary>
        public static string ToolTip_Highlighter {
            get {
                return ResourceManager.GetString("ToolTip_Highlighter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Image button in Toolbar.
        /// </summary>
        public static string ToolTip_Image {
            get {
                return ResourceManager.GetString("ToolTip_Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tootip text of laserpointer button.
        /// </summary>
        public static string ToolTip_LaserPointer {
            get {
                return ResourceManager.GetString("ToolTip_LaserPointer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for leaving laserpointer always on.
        /// </summary>
        public static string ToolTip_LaserPointerAlwaysOn {
            get {
                return ResourceManager.GetString("ToolTip_LaserPointerAlwaysOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tootip text or layer order button.
        /// </summary>
        public static string ToolTip_LayerOrder {
            get {
                return ResourceManager.GetString("ToolTip_LayerOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Leave button in Toolbar.
        /// </summary>
        public static string ToolTip_LeaveButton {
            get {
                return ResourceManager.GetString("ToolTip_LeaveButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for inserting a link button.
        /// </summary>
        public static string ToolTip_Link {
            get {
                return ResourceManager.GetString("ToolTip_Link", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Media Loop button.
        /// </summary>
        public static string ToolTip_MediaLoop {
            get {
                return ResourceManager.GetString("ToolTip_MediaLoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text of meeting started button.
        /// </summary>
        public static string ToolTip_MeetingStarted {
            get {
                return ResourceManager.GetString("ToolTip_MeetingStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for minus font size.
        /// </summary>
        public static string ToolTip_MinusFontSize {
            get {
                return ResourceManager.GetString("ToolTip_MinusFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for drag.
        /// </summary>
        public static string ToolTip_Mouse {
            get {
                return ResourceManager.GetString("ToolTip_Mouse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TootTip text of forward button.
        /// </summary>
        public static string ToolTip_NextPage {
            get {
                return ResourceManager.GetString("ToolTip_NextPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Participant button in Toolbar.
        /// </summary>
        public static string ToolTip_ParticipantButton {
            get {
                return ResourceManager.GetString("ToolTip_ParticipantButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tootip text of paste button.
        /// </summary>
        public static string ToolTip_Paste {
            get {
                return ResourceManager.GetString("ToolTip_Paste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for pen button.
        /// </summary>
        public static string ToolTip_Pen {
            get {
                return ResourceManager.GetString("ToolTip_Pen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for pin panel toolbar button.
        /// </summary>
        public static string ToolTip_PinPanelToolbar {
            get {
                return ResourceManager.GetString("ToolTip_PinPanelToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Presenter button in Toolbar.
        /// </summary>
        public static string ToolTip_PresenterButton {
            get {
                return ResourceManager.GetString("ToolTip_PresenterButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TootTip text of backward button.
        /// </summary>
        public static string ToolTip_PreviousPage {
            get {
                return ResourceManager.GetString("ToolTip_PreviousPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of PrivateNote button in Toolbar.
        /// </summary>
        public static string ToolTip_PrivateNoteButton {
            get {
                return ResourceManager.GetString("ToolTip_PrivateNoteButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text of redo button.
        /// </summary>
        public static string ToolTip_Redo {
            get {
                return ResourceManager.GetString("ToolTip_Redo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Reference button in Toolbar.
        /// </summary>
        public static string Tooltip_ReferenceButton {
            get {
                return ResourceManager.GetString("Tooltip_ReferenceButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for text selection.
        /// </summary>
        public static string ToolTip_Select {
            get {
                return ResourceManager.GetString("ToolTip_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Seminar button in Toolbar.
        /// </summary>
        public static string ToolTip_SeminarButton {
            get {
                return ResourceManager.GetString("ToolTip_SeminarButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for sending writing one layer backward.
        /// </summary>
        public static string ToolTip_SendBackward {
            get {
                return ResourceManager.GetString("ToolTip_SendBackward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for sending writing to the bottom layer.
        /// </summary>
        public static string ToolTip_SendToBack {
            get {
                return ResourceManager.GetString("ToolTip_SendToBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text shape highlighter button.
        /// </summary>
        public static string ToolTip_ShapeHighlighter {
            get {
                return ResourceManager.GetString("ToolTip_ShapeHighlighter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text shape pen button.
        /// </summary>
        public static string ToolTip_ShapePen {
            get {
                return ResourceManager.GetString("ToolTip_ShapePen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for sharing forbidden file.
        /// </summary>
        public static string ToolTip_ShareForbiddenFile {
            get {
                return ResourceManager.GetString("ToolTip_ShareForbiddenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Toolbar.
        /// </summary>
        public static string ToolTip_ShowMenuButton {
            get {
                return ResourceManager.GetString("ToolTip_ShowMenuButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for distributing page.
        /// </summary>
        public static string ToolTip_SplitView {
            get {
                return ResourceManager.GetString("ToolTip_SplitView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of SyncAll button in Toolbar.
        /// </summary>
        public static string ToolTip_SyncAllButton {
            get {
                return ResourceManager.GetString("ToolTip_SyncAllButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Sync button in Toolbar.
        /// </summary>
        public static string ToolTip_SyncButton {
            get {
                return ResourceManager.GetString("ToolTip_SyncButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for documents exported only with notes.
        /// </summary>
        public static string ToolTip_SystemDocuments_ExportedOnlyWithNotes {
            get {
                return ResourceManager.GetString("ToolTip_SystemDocuments_ExportedOnlyWithNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for documents that file cannot be exported.
        /// </summary>
        public static string ToolTip_SystemDocuments_FileExportProhibited {
            get {
                return ResourceManager.GetString("ToolTip_SystemDocuments_FileExportProhibited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for documents that notes cannot be exported.
        /// </summary>
        public static string ToolTip_SystemDocuments_NoteExportProhibited {
            get {
                return ResourceManager.GetString("ToolTip_SystemDocuments_NoteExportProhibited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for text button.
        /// </summary>
        public static string ToolTip_Text {
            get {
                return ResourceManager.GetString("ToolTip_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Toolbar button.
        /// </summary>
        public static string ToolTip_ToolbarButton {
            get {
                return ResourceManager.GetString("ToolTip_ToolbarButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text of undo button.
        /// </summary>
        public static string ToolTip_Undo {
            get {
                return ResourceManager.GetString("ToolTip_Undo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of VideoConferencing button in Toolbar.
        /// </summary>
        public static string ToolTip_VideoConferencingButton {
            get {
                return ResourceManager.GetString("ToolTip_VideoConferencingButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of VideoConferencing submenu button in Toolbar.
        /// </summary>
        public static string ToolTip_VideoConferencingSubMenuButton {
            get {
                return ResourceManager.GetString("ToolTip_VideoConferencingSubMenuButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for footnote expanding.
        /// </summary>
        public static string ToolTip_ViewFootnote {
            get {
                return ResourceManager.GetString("ToolTip_ViewFootnote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Tooltip of Wight board button in Toolbar.
        /// </summary>
        public static string ToolTip_WhiteboardButton {
            get {
                return ResourceManager.GetString("ToolTip_WhiteboardButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for zoom out.
        /// </summary>
        public static string ToolTip_ZoomOut {
            get {
                return ResourceManager.GetString("ToolTip_ZoomOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for plus font size.
        /// </summary>
        public static string TooTip_PlusFontSize {
            get {
                return ResourceManager.GetString("TooTip_PlusFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tooltip text for zoom in.
        /// </summary>
        public static string TooTip_ZoomIn {
            get {
                return ResourceManager.GetString("TooTip_ZoomIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   トータル表記.
        /// </summary>
        public static string TOTAL {
            get {
                return ResourceManager.GetString("TOTAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   転送状況表記.
        /// </summary>
        public static string TRANSFERRED {
            get {
                return ResourceManager.GetString("TRANSFERRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Details of enable feature status that doesn&apos;t have audio receiving capability.
        /// </summary>
        public static string TVConference_Channel_Status_Details_Not_Receive_Audio {
            get {
                return ResourceManager.GetString("TVConference_Channel_Status_Details_Not_Receive_Audio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Details of enable feature status that doesn&apos;t have video receiving capability.
        /// </summary>
        public static string TVConference_Channel_Status_Details_Not_Receive_Video {
            get {
                return ResourceManager.GetString("TVConference_Channel_Status_Details_Not_Receive_Video", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Details of enable feature status that doesn&apos;t have both audio capabilities.
        /// </summary>
        public static string TVConference_Channel_Status_Details_Not_Send_And_Receive_Audio {
            get {
                return ResourceManager.GetString("TVConference_Channel_Status_Details_Not_Send_And_Receive_Audio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Details of enable feature status that doesn&apos;t have both video capabilities.
        /// </summary>
        public static string TVConference_Channel_Status_Details_Not_Send_And_Receive_Video {
            get {
                return ResourceManager.GetString("TVConference_Channel_Status_Details_Not_Send_And_Receive_Video", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Details of enable feature status that doesn&apos;t have audio sending capability.
        /// </summary>
        public static string TVConference_Channel_Status_Details_Not_Send_Audio {
            get {
                return ResourceManager.GetString("TVConference_Channel_Status_Details_Not_Send_Audio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Details of enable feature status that doesn&apos;t have video sending capability.
        /// </summary>
        public static string TVConference_Channel_Status_Details_Not_Send_Video {
            get {
                return ResourceManager.GetString("TVConference_Channel_Status_Details_Not_Send_Video", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Title of channel status details dialog.
        /// </summary>
        public static string TVConference_Channel_Status_Details_Title {
            get {
                return ResourceManager.GetString("TVConference_Channel_Status_Details_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Notification message when all features are available.
        /// </summary>
        public static string TVConference_Channel_Status_Notification_All_Channels_Connected {
            get {
                return ResourceManager.GetString("TVConference_Channel_Status_Notification_All_Channels_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Notification message when some features are unavailable.
        /// </summary>
        public static string TVConference_Channel_Status_Notification_Some_Channels_Not_Connected {
            get {
                return ResourceManager.GetString("TVConference_Channel_Status_Notification_Some_Channels_Not_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Main notification text when some features are unavailable.
        /// </summary>
        public static string TVConference_Connect_Result_With_Some_Channels_Not_Connected {
            get {
                return ResourceManager.GetString("TVConference_Connect_Result_With_Some_Channels_Not_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   VidyoConnector disconnected the server because it contains unknown error..
        /// </summary>
        public static string TVConference_Disconnected_Message {
            get {
                return ResourceManager.GetString("TVConference_Disconnected_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   権限によりできない操作.
        /// </summary>
        public static string UNAUTHORIZED_OPERATION {
            get {
                return ResourceManager.GetString("UNAUTHORIZED_OPERATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバーのシステムエラー.
        /// </summary>
        public static string UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Upgrade Error.
        /// </summary>
        public static string Update_Error {
            get {
                return ResourceManager.GetString("Update_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Upgrade Error Title.
        /// </summary>
        public static string Update_Error_Title {
            get {
                return ResourceManager.GetString("Update_Error_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of OK button in update screen.
        /// </summary>
        public static string UpdateButtonText {
            get {
                return ResourceManager.GetString("UpdateButtonText", resourceCulture);
            }
        }

        /// <summary>
        ///   Button text on the user list confirmed dialog.
        /// </summary>
        public static string UpdatedParticipantDialogButtonText {
            get {
                return ResourceManager.GetString("UpdatedParticipantDialogButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Skip this revision in update screen.
        /// </summary>
        public static string UpdateNotif_SkipThisRevision {
            get {
                return ResourceManager.GetString("UpdateNotif_SkipThisRevision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Title of Upgrade Window.
        /// </summary>
        public static string UPDATING {
            get {
                return ResourceManager.GetString("UPDATING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Description of Upgrade Window.
        /// </summary>
        public static string UpdatingInfo {
            get {
                return ResourceManager.GetString("UpdatingInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of Update button in upgrade screen.
        /// </summary>
        public static string UpgradeButtonText {
            get {
                return ResourceManager.GetString("UpgradeButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text of check upgrade button in menu bar.
        /// </summary>
        public static string UpgradeCheckButtonText {
            get {
                return ResourceManager.GetString("UpgradeCheckButtonText", resourceCulture);
            }
        }
    }
}
