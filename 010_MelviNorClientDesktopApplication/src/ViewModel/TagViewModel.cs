/*
 * Pairs a tag with a repository and a bindable selection flag. Its identifier is the tag's TagId.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class TagViewModel: IdentifiableModelBase<Guid>
    {
        private bool isSelected;

        /// <summary>
        /// Read through Tag on each access, so it always tracks the stored tag.
        /// </summary>
        public override Guid Identifier => Tag.TagId;

        public Tag Tag { get; private set; }

        public Repository Repository { get; private set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                SetProperty(ref isSelected, value, "IsSelected");
            }
        }

        public TagViewModel(Tag tag, Repository repository)
        {
            Tag = tag;
            Repository = repository;
        }
    }
}
