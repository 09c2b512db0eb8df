using System;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A chapter of a file: a named run of pages (numbered from 1) with a memo. ChapterId is
    /// Guid.Empty until the server has stored the chapter.
    /// </summary>
    public class FileChapterBase : ModelBase
    {
        private Guid chapterId;
        private string chapterName;
        private int startPageNum;
        private int endPageNum;
        private string memo;

        public Guid ChapterId
        {
            get => chapterId;
            set => SetProperty(ref chapterId, value, "ChapterId");
        }

        public string ChapterName
        {
            get => chapterName;
            set => SetProperty(ref chapterName, value, "ChapterName");
        }

        public int StartPageNum
        {
            get => startPageNum;
            set => SetProperty(ref startPageNum, value, "StartPageNum");
        }

        public int EndPageNum
        {
            get => endPageNum;
            set => SetProperty(ref endPageNum, value, "EndPageNum");
        }

        public string Memo
        {
            get => memo;
            set => SetProperty(ref memo, value, "Memo");
        }

        /// <summary>
        /// A chapter without a start begins at the first page; one without an end runs to the
        /// last page of the file.
        /// </summary>
        public static FileChapterBase FromMeta(FileChapterMeta meta, int pageCount)
        {
            return new FileChapterBase
            {
                ChapterId = string.IsNullOrEmpty(meta.ChapterId) ? Guid.Empty : new Guid(meta.ChapterId),
                ChapterName = meta.ChapterName,
                StartPageNum = meta.StartPageNum ?? 1,
                EndPageNum = meta.EndPageNum ?? pageCount,
                Memo = meta.Memo
            };
        }

        public FileChapterMeta ToMeta()
        {
            return new FileChapterMeta
            {
                ChapterId = ChapterId == Guid.Empty ? null : ChapterId.ToString(),
                ChapterName = ChapterName,
                StartPageNum = StartPageNum,
                EndPageNum = EndPageNum,
                Memo = Memo
            };
        }

        /// <summary>
        /// Takes the edited values; a chapter the server has just stored takes its ID too.
        /// </summary>
        public void UpdateDetails(FileChapterBase details)
        {
            if (details.ChapterId != Guid.Empty)
            {
                ChapterId = details.ChapterId;
            }
            ChapterName = details.ChapterName;
            StartPageNum = details.StartPageNum;
            EndPageNum = details.EndPageNum;
            Memo = details.Memo;
        }
    }
}
