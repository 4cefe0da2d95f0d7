using System.Windows.Forms;

namespace Main
{
    /// <summary>
    /// Holds the controls that FolderTools.BindSearch wires up for searching file contents.
    /// </summary>
    internal class FolderToolControls
    {
        /// <summary>
        /// 文件夹路径
        /// </summary>
        public TextBox TbxDir { get; set; }

        /// <summary>
        /// 选择文件夹按钮
        /// </summary>
        public Button BtnFolder { get; set; }

        /// <summary>
        /// Each checkbox adds one file extension to the search; CbxNo adds files with no extension.
        /// </summary>
        public CheckBox CbxHtml { get; set; }

        public CheckBox CbxCss { get; set; }

        public CheckBox CbxJs { get; set; }

        public CheckBox CbxNo { get; set; }

        /// <summary>
        /// Keywords are separated by '|'.
        /// </summary>
        public TextBox TbxWord { get; set; }

        /// <summary>
        /// 搜索按钮
        /// </summary>
        public Button BtnSearch { get; set; }

        /// <summary>
        /// 文字框
        /// </summary>
        public TextBox TbxMsg { get; set; }

        /// <summary>
        /// 是否显示相对路径
        /// </summary>
        public CheckBox CbxPh { get; set; }
    }

    /// <summary>
    /// The controls that FolderTools.BindAttributeExtraction wires up for extracting attribute values: the folder controls of FolderToolControls and the rule's boxes.
    /// </summary>
    internal class AttributeToolControls : FolderToolControls
    {
        /// <summary>
        /// CSS selector
        /// </summary>
        public TextBox TbxQuery { get; set; }

        /// <summary>
        /// Attributes are separated by '|'.
        /// </summary>
        public TextBox TbxAttr { get; set; }

        public CheckBox CbxAll { get; set; }

        public TextBox TbxPre { get; set; }

        public TextBox TbxEnd { get; set; }
    }
}
