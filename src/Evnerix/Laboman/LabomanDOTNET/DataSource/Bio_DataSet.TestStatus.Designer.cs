namespace Evnerix.Laboman.LabomanDOTNET.DataSource {
    
    
    /// <summary>
    ///表示在类型化 DataSet (.xsd)中定义的类型化 DataSet。
    ///</summary>
    [global::System.Serializable()]
    [global::System.Diagnostics.DebuggerStepThrough()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    public partial class Bio_DataSet : global::System.Data.DataSet {

        
        /// <summary>
        ///表示强类型表的类。
        ///</summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        public partial class TB_TODAY_TEST_STATUSDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            internal void InitVars() {
                this.columnSAMPLE_CODE = base.Columns["SAMPLE_CODE"];
                this.columnSAMPLE_ID = base.Columns["SAMPLE_ID"];
                this.columnTEST_DATE = base.Columns["TEST_DATE"];
                this.columnTEST_GROUP = base.Columns["TEST_GROUP"];
                this.columnVALID_FLG = base.Columns["VALID_FLG"];
                this.columnORDER_MEMO = base.Columns["ORDER_MEMO"];
                this.columnSERIALNO = base.Columns["SERIALNO"];
                this.columnREQUEST_SRC = base.Columns["REQUEST_SRC"];
                this.columnREVISE_TYPE = base.Columns["REVISE_TYPE"];
                this.columnREVISOR = base.Columns["REVISOR"];
                this.columnREVISE_DATE = base.Columns["REVISE_DATE"];
                this.columnORDER_FLG = base.Columns["ORDER_FLG"];
                this.columnORDER_PERSON = base.Columns["ORDER_PERSON"];
                this.columnORDER_DATE = base.Columns["ORDER_DATE"];
                this.columnSAMPLING_FLG = base.Columns["SAMPLING_FLG"];
                this.columnSAMPLER = base.Columns["SAMPLER"];
                this.columnSAMPLING_DATE = base.Columns["SAMPLING_DATE"];
                this.columnRECEIVE_FLG = base.Columns["RECEIVE_FLG"];
                this.columnRECEIVER = base.Columns["RECEIVER"];
                this.columnRECEIVE_DATE = base.Columns["RECEIVE_DATE"];
                this.columnINPUT_FLG = base.Columns["INPUT_FLG"];
                this.columnINPUT_USER = base.Columns["INPUT_USER"];
                this.columnINPUT_DATE = base.Columns["INPUT_DATE"];
                this.columnTEST_FLG = base.Columns["TEST_FLG"];
                this.columnTESTER = base.Columns["TESTER"];
                this.columnTEST_TIME = base.Columns["TEST_TIME"];
                this.columnVALIDATE_FLG = base.Columns["VALIDATE_FLG"];
                this.columnVALIDATE_COMMENTS = base.Columns["VALIDATE_COMMENTS"];
                this.columnVALIDATOR = base.Columns["VALIDATOR"];
                this.columnVALIDATE_DATE = base.Columns["VALIDATE_DATE"];
                this.columnSP_FLG = base.Columns["SP_FLG"];
                this.columnSP_EXECUTOR = base.Columns["SP_EXECUTOR"];
                this.columnSP_DATE = base.Columns["SP_DATE"];
                this.columnRECORD_ADD_DATE = base.Columns["RECORD_ADD_DATE"];
                this.columnSPARE_FLG = base.Columns["SPARE_FLG"];
                this.columnSPARE_MES = base.Columns["SPARE_MES"];
            }
            
            private void InitClass() {
                this.columnSAMPLE_CODE = new global::System.Data.DataColumn("SAMPLE_CODE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSAMPLE_CODE);
                this.columnSAMPLE_ID = new global::System.Data.DataColumn("SAMPLE_ID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSAMPLE_ID);
                this.columnTEST_DATE = new global::System.Data.DataColumn("TEST_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTEST_DATE);
                this.columnTEST_GROUP = new global::System.Data.DataColumn("TEST_GROUP", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTEST_GROUP);
                this.columnVALID_FLG = new global::System.Data.DataColumn("VALID_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVALID_FLG);
                this.columnORDER_MEMO = new global::System.Data.DataColumn("ORDER_MEMO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnORDER_MEMO);
                this.columnSERIALNO = new global::System.Data.DataColumn("SERIALNO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSERIALNO);
                this.columnREQUEST_SRC = new global::System.Data.DataColumn("REQUEST_SRC", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnREQUEST_SRC);
                this.columnREVISE_TYPE = new global::System.Data.DataColumn("REVISE_TYPE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnREVISE_TYPE);
                this.columnREVISOR = new global::System.Data.DataColumn("REVISOR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnREVISOR);
                this.columnREVISE_DATE = new global::System.Data.DataColumn("REVISE_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnREVISE_DATE);
                this.columnORDER_FLG = new global::System.Data.DataColumn("ORDER_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnORDER_FLG);
                this.columnORDER_PERSON = new global::System.Data.DataColumn("ORDER_PERSON", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnORDER_PERSON);
                this.columnORDER_DATE = new global::System.Data.DataColumn("ORDER_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnORDER_DATE);
                this.columnSAMPLING_FLG = new global::System.Data.DataColumn("SAMPLING_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSAMPLING_FLG);
                this.columnSAMPLER = new global::System.Data.DataColumn("SAMPLER", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSAMPLER);
                this.columnSAMPLING_DATE = new global::System.Data.DataColumn("SAMPLING_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSAMPLING_DATE);
                this.columnRECEIVE_FLG = new global::System.Data.DataColumn("RECEIVE_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRECEIVE_FLG);
                this.columnRECEIVER = new global::System.Data.DataColumn("RECEIVER", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRECEIVER);
                this.columnRECEIVE_DATE = new global::System.Data.DataColumn("RECEIVE_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRECEIVE_DATE);
                this.columnINPUT_FLG = new global::System.Data.DataColumn("INPUT_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnINPUT_FLG);
                this.columnINPUT_USER = new global::System.Data.DataColumn("INPUT_USER", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnINPUT_USER);
                this.columnINPUT_DATE = new global::System.Data.DataColumn("INPUT_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnINPUT_DATE);
                this.columnTEST_FLG = new global::System.Data.DataColumn("TEST_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTEST_FLG);
                this.columnTESTER = new global::System.Data.DataColumn("TESTER", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTESTER);
                this.columnTEST_TIME = new global::System.Data.DataColumn("TEST_TIME", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTEST_TIME);
                this.columnVALIDATE_FLG = new global::System.Data.DataColumn("VALIDATE_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVALIDATE_FLG);
                this.columnVALIDATE_COMMENTS = new global::System.Data.DataColumn("VALIDATE_COMMENTS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVALIDATE_COMMENTS);
                this.columnVALIDATOR = new global::System.Data.DataColumn("VALIDATOR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVALIDATOR);
                this.columnVALIDATE_DATE = new global::System.Data.DataColumn("VALIDATE_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVALIDATE_DATE);
                this.columnSP_FLG = new global::System.Data.DataColumn("SP_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSP_FLG);
                this.columnSP_EXECUTOR = new global::System.Data.DataColumn("SP_EXECUTOR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSP_EXECUTOR);
                this.columnSP_DATE = new global::System.Data.DataColumn("SP_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSP_DATE);
                this.columnRECORD_ADD_DATE = new global::System.Data.DataColumn("RECORD_ADD_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRECORD_ADD_DATE);
                this.columnSPARE_FLG = new global::System.Data.DataColumn("SPARE_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSPARE_FLG);
                this.columnSPARE_MES = new global::System.Data.DataColumn("SPARE_MES", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSPARE_MES);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Bio_DataSetKey8", new global::System.Data.DataColumn[] {
                                this.columnSAMPLE_CODE,
                                this.columnSAMPLE_ID,
                                this.columnTEST_DATE,
                                this.columnTEST_GROUP}, true));
                this.columnSAMPLE_CODE.AllowDBNull = false;
                this.columnSAMPLE_ID.AllowDBNull = false;
                this.columnTEST_DATE.AllowDBNull = false;
                this.columnTEST_GROUP.AllowDBNull = false;
                this.columnVALID_FLG.AllowDBNull = false;
            }
            
            public TB_TODAY_TEST_STATUSRow NewTB_TODAY_TEST_STATUSRow() {
                return ((TB_TODAY_TEST_STATUSRow)(this.NewRow()));
            }
            
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new TB_TODAY_TEST_STATUSRow(builder);
            }
            
            protected override global::System.Type GetRowType() {
                return typeof(TB_TODAY_TEST_STATUSRow);
            }
            
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.TB_TODAY_TEST_STATUSRowChanged != null)) {
                    this.TB_TODAY_TEST_STATUSRowChanged(this, new TB_TODAY_TEST_STATUSRowChangeEvent(((TB_TODAY_TEST_STATUSRow)(e.Row)), e.Action));
                }
            }
            
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.TB_TODAY_TEST_STATUSRowChanging != null)) {
                    this.TB_TODAY_TEST_STATUSRowChanging(this, new TB_TODAY_TEST_STATUSRowChangeEvent(((TB_TODAY_TEST_STATUSRow)(e.Row)), e.Action));
                }
            }
            
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.TB_TODAY_TEST_STATUSRowDeleted != null)) {
                    this.TB_TODAY_TEST_STATUSRowDeleted(this, new TB_TODAY_TEST_STATUSRowChangeEvent(((TB_TODAY_TEST_STATUSRow)(e.Row)), e.Action));
                }
            }
            
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.TB_TODAY_TEST_STATUSRowDeleting != null)) {
                    this.TB_TODAY_TEST_STATUSRowDeleting(this, new TB_TODAY_TEST_STATUSRowChangeEvent(((TB_TODAY_TEST_STATUSRow)(e.Row)), e.Action));
                }
            }
            
            public void RemoveTB_TODAY_TEST_STATUSRow(TB_TODAY_TEST_STATUSRow row) {
                this.Rows.Remove(row);
            }
        }
        
        /// <summary>
        ///表示 DataRow 的强类型 TB_TODAY_TEST_STATUS。
        ///</summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        public partial class TB_TODAY_TEST_STATUSRow : global::System.Data.DataRow {
            
            private TB_TODAY_TEST_STATUSDataTable tableTB_TODAY_TEST_STATUS;
            
            internal TB_TODAY_TEST_STATUSRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableTB_TODAY_TEST_STATUS = ((TB_TODAY_TEST_STATUSDataTable)(this.Table));
            }
            
            public string SAMPLE_CODE {
                get {
                    return ((string)(this[this.tableTB_TODAY_TEST_STATUS.SAMPLE_CODEColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SAMPLE_CODEColumn] = value;
                }
            }
            
            public string SAMPLE_ID {
                get {
                    return ((string)(this[this.tableTB_TODAY_TEST_STATUS.SAMPLE_IDColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SAMPLE_IDColumn] = value;
                }
            }
            
            public System.DateTime TEST_DATE {
                get {
                    return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.TEST_DATEColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.TEST_DATEColumn] = value;
                }
            }
            
            public string TEST_GROUP {
                get {
                    return ((string)(this[this.tableTB_TODAY_TEST_STATUS.TEST_GROUPColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.TEST_GROUPColumn] = value;
                }
            }
            
            public string VALID_FLG {
                get {
                    return ((string)(this[this.tableTB_TODAY_TEST_STATUS.VALID_FLGColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.VALID_FLGColumn] = value;
                }
            }
            
            public string ORDER_MEMO {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.ORDER_MEMOColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.ORDER_MEMOColumn] = value;
                }
            }
            
            public string SERIALNO {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.SERIALNOColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SERIALNOColumn] = value;
                }
            }
            
            public string REQUEST_SRC {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.REQUEST_SRCColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.REQUEST_SRCColumn] = value;
                }
            }
            
            public string REVISE_TYPE {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.REVISE_TYPEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.REVISE_TYPEColumn] = value;
                }
            }
            
            public string REVISOR {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.REVISORColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.REVISORColumn] = value;
                }
            }
            
            public System.DateTime REVISE_DATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.REVISE_DATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.REVISE_DATEColumn] = value;
                }
            }
            
            public string ORDER_FLG {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.ORDER_FLGColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.ORDER_FLGColumn] = value;
                }
            }
            
            public string ORDER_PERSON {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.ORDER_PERSONColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.ORDER_PERSONColumn] = value;
                }
            }
            
            public System.DateTime ORDER_DATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.ORDER_DATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.ORDER_DATEColumn] = value;
                }
            }
            
            public string SAMPLING_FLG {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.SAMPLING_FLGColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SAMPLING_FLGColumn] = value;
                }
            }
            
            public string SAMPLER {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.SAMPLERColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SAMPLERColumn] = value;
                }
            }
            
            public System.DateTime SAMPLING_DATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.SAMPLING_DATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SAMPLING_DATEColumn] = value;
                }
            }
            
            public string RECEIVE_FLG {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.RECEIVE_FLGColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.RECEIVE_FLGColumn] = value;
                }
            }
            
            public string RECEIVER {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.RECEIVERColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.RECEIVERColumn] = value;
                }
            }
            
            public System.DateTime RECEIVE_DATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.RECEIVE_DATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.RECEIVE_DATEColumn] = value;
                }
            }
            
            public string INPUT_FLG {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.INPUT_FLGColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.INPUT_FLGColumn] = value;
                }
            }
            
            public string INPUT_USER {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.INPUT_USERColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.INPUT_USERColumn] = value;
                }
            }
            
            public System.DateTime INPUT_DATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.INPUT_DATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.INPUT_DATEColumn] = value;
                }
            }
            
            public string TEST_FLG {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.TEST_FLGColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.TEST_FLGColumn] = value;
                }
            }
            
            public string TESTER {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.TESTERColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.TESTERColumn] = value;
                }
            }
            
            public System.DateTime TEST_TIME {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.TEST_TIMEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.TEST_TIMEColumn] = value;
                }
            }
            
            public string VALIDATE_FLG {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.VALIDATE_FLGColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.VALIDATE_FLGColumn] = value;
                }
            }
            
            public string VALIDATE_COMMENTS {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.VALIDATE_COMMENTSColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.VALIDATE_COMMENTSColumn] = value;
                }
            }
            
            public string VALIDATOR {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.VALIDATORColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.VALIDATORColumn] = value;
                }
            }
            
            public System.DateTime VALIDATE_DATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.VALIDATE_DATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.VALIDATE_DATEColumn] = value;
                }
            }
            
            public string SP_FLG {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.SP_FLGColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SP_FLGColumn] = value;
                }
            }
            
            public string SP_EXECUTOR {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.SP_EXECUTORColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SP_EXECUTORColumn] = value;
                }
            }
            
            public System.DateTime SP_DATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.SP_DATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SP_DATEColumn] = value;
                }
            }
            
            public System.DateTime RECORD_ADD_DATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_STATUS.RECORD_ADD_DATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.RECORD_ADD_DATEColumn] = value;
                }
            }
            
            public string SPARE_FLG {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.SPARE_FLGColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SPARE_FLGColumn] = value;
                }
            }
            
            public string SPARE_MES {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_STATUS.SPARE_MESColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_STATUS.SPARE_MESColumn] = value;
                }
            }
            
            public bool IsORDER_MEMONull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.ORDER_MEMOColumn);
            }
            
            public void SetORDER_MEMONull() {
                this[this.tableTB_TODAY_TEST_STATUS.ORDER_MEMOColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsSERIALNONull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.SERIALNOColumn);
            }
            
            public void SetSERIALNONull() {
                this[this.tableTB_TODAY_TEST_STATUS.SERIALNOColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsREQUEST_SRCNull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.REQUEST_SRCColumn);
            }
            
            public void SetREQUEST_SRCNull() {
                this[this.tableTB_TODAY_TEST_STATUS.REQUEST_SRCColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsREVISE_TYPENull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.REVISE_TYPEColumn);
            }
            
            public void SetREVISE_TYPENull() {
                this[this.tableTB_TODAY_TEST_STATUS.REVISE_TYPEColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsREVISORNull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.REVISORColumn);
            }
            
            public void SetREVISORNull() {
                this[this.tableTB_TODAY_TEST_STATUS.REVISORColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsREVISE_DATENull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.REVISE_DATEColumn);
            }
            
            public void SetREVISE_DATENull() {
                this[this.tableTB_TODAY_TEST_STATUS.REVISE_DATEColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsORDER_FLGNull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.ORDER_FLGColumn);
            }
            
            public void SetORDER_FLGNull() {
                this[this.tableTB_TODAY_TEST_STATUS.ORDER_FLGColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsORDER_PERSONNull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.ORDER_PERSONColumn);
            }
            
            public void SetORDER_PERSONNull() {
                this[this.tableTB_TODAY_TEST_STATUS.ORDER_PERSONColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsORDER_DATENull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.ORDER_DATEColumn);
            }
            
            public void SetORDER_DATENull() {
                this[this.tableTB_TODAY_TEST_STATUS.ORDER_DATEColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsSAMPLING_FLGNull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.SAMPLING_FLGColumn);
            }
            
            public void SetSAMPLING_FLGNull() {
                this[this.tableTB_TODAY_TEST_STATUS.SAMPLING_FLGColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsSAMPLERNull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.SAMPLERColumn);
            }
            
            public void SetSAMPLERNull() {
                this[this.tableTB_TODAY_TEST_STATUS.SAMPLERColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsSAMPLING_DATENull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.SAMPLING_DATEColumn);
            }
            
            public void SetSAMPLING_DATENull() {
                this[this.tableTB_TODAY_TEST_STATUS.SAMPLING_DATEColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsRECEIVE_FLGNull() {
                return this.IsNull(this.tableTB_TODAY_TEST_STATUS.RECEIVE_FLGColumn);
            }
        }
    }
}
