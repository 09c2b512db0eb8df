/*
 * Holds a file identifier together with an integer hash code that stands for one viewer of that
 * file.
 */
using System;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// 共有ファイル参照者を記録する際のモデルです。
    /// </summary>
    public class FileViewList
    {
        public Guid FileId { get; set; }
        public int ViewerHashCode { get; set; }
    }
}
