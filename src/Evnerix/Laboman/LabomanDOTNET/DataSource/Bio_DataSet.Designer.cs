#pragma warning disable 1591

namespace Evnerix.Laboman.LabomanDOTNET.DataSource {
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class Bio_DataSet : global::System.Data.DataSet
    {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class TB_TODAY_TEST_INFODataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            internal global::System.Data.DataColumn CHARGE_TYPEColumn {
                get {
                    return this.columnCHARGE_TYPE;
                }
            }

            internal global::System.Data.DataColumn CHARGE_FEEColumn {
                get {
                    return this.columnCHARGE_FEE;
                }
            }

            internal global::System.Data.DataColumn TEST_MEMOColumn {
                get {
                    return this.columnTEST_MEMO;
                }
            }

            internal global::System.Data.DataColumn TEST_COMMENTColumn {
                get {
                    return this.columnTEST_COMMENT;
                }
            }

            internal global::System.Data.DataColumn VALIDATE_FLGColumn {
                get {
                    return this.columnVALIDATE_FLG;
                }
            }

            internal global::System.Data.DataColumn REPORT_FLGColumn {
                get {
                    return this.columnREPORT_FLG;
                }
            }

            internal global::System.Data.DataColumn SPARE_FLGColumn {
                get {
                    return this.columnSPARE_FLG;
                }
            }

            internal global::System.Data.DataColumn SPARE_MESColumn {
                get {
                    return this.columnSPARE_MES;
                }
            }

            internal global::System.Data.DataColumn ORDER_ITEMColumn {
                get {
                    return this.columnORDER_ITEM;
                }
            }

            public TB_TODAY_TEST_INFORow this[int index] {
                get {
                    return ((TB_TODAY_TEST_INFORow)(this.Rows[index]));
                }
            }

            public event TB_TODAY_TEST_INFORowChangeEventHandler TB_TODAY_TEST_INFORowChanged;

            public event TB_TODAY_TEST_INFORowChangeEventHandler TB_TODAY_TEST_INFORowChanging;

            public event TB_TODAY_TEST_INFORowChangeEventHandler TB_TODAY_TEST_INFORowDeleted;

            public event TB_TODAY_TEST_INFORowChangeEventHandler TB_TODAY_TEST_INFORowDeleting;

            public void AddTB_TODAY_TEST_INFORow(TB_TODAY_TEST_INFORow row) {
                this.Rows.Add(row);
            }

            public TB_TODAY_TEST_INFORow AddTB_TODAY_TEST_INFORow(string SAMPLE_CODE, string SAMPLE_ID, System.DateTime TEST_DATE, string TEST_GROUP, string VALID_FLG, string ORDER_ID, string ORDER_TYPE, System.DateTime ORDER_DATE, string DEP_ID, string DEPARTMENT, string DOCTOR, string TEST_TYPE, string SAMPLE_TYPE, string TEST_METHOD, System.DateTime REQ_TESTDATE, string DIS_CODE, string DISEASE, string PATIENT_ID, string MED_REC_NO, string PATIENT_TYPE, string NAME, string GENDER, System.DateTime BIRTHDAY, string REC_AGE, string FOLK_NO, string DISTRICT_NO, string WARD, string BED, string BLD_TYPE, string CHARGE_FLG, string CHARGE_TYPE, decimal CHARGE_FEE, string TEST_MEMO, string TEST_COMMENT, string VALIDATE_FLG, int REPORT_FLG, string SPARE_FLG, string SPARE_MES, string ORDER_ITEM) {
                TB_TODAY_TEST_INFORow rowTB_TODAY_TEST_INFORow = ((TB_TODAY_TEST_INFORow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        SAMPLE_CODE,
                        SAMPLE_ID,
                        TEST_DATE,
                        TEST_GROUP,
                        VALID_FLG,
                        ORDER_ID,
                        ORDER_TYPE,
                        ORDER_DATE,
                        DEP_ID,
                        DEPARTMENT,
                        DOCTOR,
                        TEST_TYPE,
                        SAMPLE_TYPE,
                        TEST_METHOD,
                        REQ_TESTDATE,
                        DIS_CODE,
                        DISEASE,
                        PATIENT_ID,
                        MED_REC_NO,
                        PATIENT_TYPE,
                        NAME,
                        GENDER,
                        BIRTHDAY,
                        REC_AGE,
                        FOLK_NO,
                        DISTRICT_NO,
                        WARD,
                        BED,
                        BLD_TYPE,
                        CHARGE_FLG,
                        CHARGE_TYPE,
                        CHARGE_FEE,
                        TEST_MEMO,
                        TEST_COMMENT,
                        VALIDATE_FLG,
                        REPORT_FLG,
                        SPARE_FLG,
                        SPARE_MES,
                        ORDER_ITEM};
                rowTB_TODAY_TEST_INFORow.ItemArray = columnValuesArray;
                this.Rows.Add(rowTB_TODAY_TEST_INFORow);
                return rowTB_TODAY_TEST_INFORow;
            }

            public TB_TODAY_TEST_INFORow FindBySAMPLE_CODESAMPLE_IDTEST_DATETEST_GROUP(string SAMPLE_CODE, string SAMPLE_ID, System.DateTime TEST_DATE, string TEST_GROUP) {
                return ((TB_TODAY_TEST_INFORow)(this.Rows.Find(new object[] {
                            SAMPLE_CODE,
                            SAMPLE_ID,
                            TEST_DATE,
                            TEST_GROUP})));
            }

            public System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public override global::System.Data.DataTable Clone() {
                TB_TODAY_TEST_INFODataTable cln = ((TB_TODAY_TEST_INFODataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new TB_TODAY_TEST_INFODataTable();
            }

            internal void InitVars() {
                this.columnSAMPLE_CODE = base.Columns["SAMPLE_CODE"];
                this.columnSAMPLE_ID = base.Columns["SAMPLE_ID"];
                this.columnTEST_DATE = base.Columns["TEST_DATE"];
                this.columnTEST_GROUP = base.Columns["TEST_GROUP"];
                this.columnVALID_FLG = base.Columns["VALID_FLG"];
                this.columnORDER_ID = base.Columns["ORDER_ID"];
                this.columnORDER_TYPE = base.Columns["ORDER_TYPE"];
                this.columnORDER_DATE = base.Columns["ORDER_DATE"];
                this.columnDEP_ID = base.Columns["DEP_ID"];
                this.columnDEPARTMENT = base.Columns["DEPARTMENT"];
                this.columnDOCTOR = base.Columns["DOCTOR"];
                this.columnTEST_TYPE = base.Columns["TEST_TYPE"];
                this.columnSAMPLE_TYPE = base.Columns["SAMPLE_TYPE"];
                this.columnTEST_METHOD = base.Columns["TEST_METHOD"];
                this.columnREQ_TESTDATE = base.Columns["REQ_TESTDATE"];
                this.columnDIS_CODE = base.Columns["DIS_CODE"];
                this.columnDISEASE = base.Columns["DISEASE"];
                this.columnPATIENT_ID = base.Columns["PATIENT_ID"];
                this.columnMED_REC_NO = base.Columns["MED_REC_NO"];
                this.columnPATIENT_TYPE = base.Columns["PATIENT_TYPE"];
                this.columnNAME = base.Columns["NAME"];
                this.columnGENDER = base.Columns["GENDER"];
                this.columnBIRTHDAY = base.Columns["BIRTHDAY"];
                this.columnREC_AGE = base.Columns["REC_AGE"];
                this.columnFOLK_NO = base.Columns["FOLK_NO"];
                this.columnDISTRICT_NO = base.Columns["DISTRICT_NO"];
                this.columnWARD = base.Columns["WARD"];
                this.columnBED = base.Columns["BED"];
                this.columnBLD_TYPE = base.Columns["BLD_TYPE"];
                this.columnCHARGE_FLG = base.Columns["CHARGE_FLG"];
                this.columnCHARGE_TYPE = base.Columns["CHARGE_TYPE"];
                this.columnCHARGE_FEE = base.Columns["CHARGE_FEE"];
                this.columnTEST_MEMO = base.Columns["TEST_MEMO"];
                this.columnTEST_COMMENT = base.Columns["TEST_COMMENT"];
                this.columnVALIDATE_FLG = base.Columns["VALIDATE_FLG"];
                this.columnREPORT_FLG = base.Columns["REPORT_FLG"];
                this.columnSPARE_FLG = base.Columns["SPARE_FLG"];
                this.columnSPARE_MES = base.Columns["SPARE_MES"];
                this.columnORDER_ITEM = base.Columns["ORDER_ITEM"];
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
                this.columnORDER_ID = new global::System.Data.DataColumn("ORDER_ID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnORDER_ID);
                this.columnORDER_TYPE = new global::System.Data.DataColumn("ORDER_TYPE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnORDER_TYPE);
                this.columnORDER_DATE = new global::System.Data.DataColumn("ORDER_DATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnORDER_DATE);
                this.columnDEP_ID = new global::System.Data.DataColumn("DEP_ID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDEP_ID);
                this.columnDEPARTMENT = new global::System.Data.DataColumn("DEPARTMENT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDEPARTMENT);
                this.columnDOCTOR = new global::System.Data.DataColumn("DOCTOR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDOCTOR);
                this.columnTEST_TYPE = new global::System.Data.DataColumn("TEST_TYPE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTEST_TYPE);
                this.columnSAMPLE_TYPE = new global::System.Data.DataColumn("SAMPLE_TYPE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSAMPLE_TYPE);
                this.columnTEST_METHOD = new global::System.Data.DataColumn("TEST_METHOD", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTEST_METHOD);
                this.columnREQ_TESTDATE = new global::System.Data.DataColumn("REQ_TESTDATE", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnREQ_TESTDATE);
                this.columnDIS_CODE = new global::System.Data.DataColumn("DIS_CODE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDIS_CODE);
                this.columnDISEASE = new global::System.Data.DataColumn("DISEASE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDISEASE);
                this.columnPATIENT_ID = new global::System.Data.DataColumn("PATIENT_ID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPATIENT_ID);
                this.columnMED_REC_NO = new global::System.Data.DataColumn("MED_REC_NO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMED_REC_NO);
                this.columnPATIENT_TYPE = new global::System.Data.DataColumn("PATIENT_TYPE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPATIENT_TYPE);
                this.columnNAME = new global::System.Data.DataColumn("NAME", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNAME);
                this.columnGENDER = new global::System.Data.DataColumn("GENDER", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGENDER);
                this.columnBIRTHDAY = new global::System.Data.DataColumn("BIRTHDAY", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBIRTHDAY);
                this.columnREC_AGE = new global::System.Data.DataColumn("REC_AGE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnREC_AGE);
                this.columnFOLK_NO = new global::System.Data.DataColumn("FOLK_NO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFOLK_NO);
                this.columnDISTRICT_NO = new global::System.Data.DataColumn("DISTRICT_NO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDISTRICT_NO);
                this.columnWARD = new global::System.Data.DataColumn("WARD", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnWARD);
                this.columnBED = new global::System.Data.DataColumn("BED", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBED);
                this.columnBLD_TYPE = new global::System.Data.DataColumn("BLD_TYPE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBLD_TYPE);
                this.columnCHARGE_FLG = new global::System.Data.DataColumn("CHARGE_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCHARGE_FLG);
                this.columnCHARGE_TYPE = new global::System.Data.DataColumn("CHARGE_TYPE", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCHARGE_TYPE);
                this.columnCHARGE_FEE = new global::System.Data.DataColumn("CHARGE_FEE", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCHARGE_FEE);
                this.columnTEST_MEMO = new global::System.Data.DataColumn("TEST_MEMO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTEST_MEMO);
                this.columnTEST_COMMENT = new global::System.Data.DataColumn("TEST_COMMENT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTEST_COMMENT);
                this.columnVALIDATE_FLG = new global::System.Data.DataColumn("VALIDATE_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVALIDATE_FLG);
                this.columnREPORT_FLG = new global::System.Data.DataColumn("REPORT_FLG", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnREPORT_FLG);
                this.columnSPARE_FLG = new global::System.Data.DataColumn("SPARE_FLG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSPARE_FLG);
                this.columnSPARE_MES = new global::System.Data.DataColumn("SPARE_MES", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSPARE_MES);
                this.columnORDER_ITEM = new global::System.Data.DataColumn("ORDER_ITEM", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnORDER_ITEM);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Bio_DataSetKey7", new global::System.Data.DataColumn[] {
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

            public TB_TODAY_TEST_INFORow NewTB_TODAY_TEST_INFORow() {
                return ((TB_TODAY_TEST_INFORow)(this.NewRow()));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new TB_TODAY_TEST_INFORow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(TB_TODAY_TEST_INFORow);
            }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.TB_TODAY_TEST_INFORowChanged != null)) {
                    this.TB_TODAY_TEST_INFORowChanged(this, new TB_TODAY_TEST_INFORowChangeEvent(((TB_TODAY_TEST_INFORow)(e.Row)), e.Action));
                }
            }

            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.TB_TODAY_TEST_INFORowChanging != null)) {
                    this.TB_TODAY_TEST_INFORowChanging(this, new TB_TODAY_TEST_INFORowChangeEvent(((TB_TODAY_TEST_INFORow)(e.Row)), e.Action));
                }
            }

            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.TB_TODAY_TEST_INFORowDeleted != null)) {
                    this.TB_TODAY_TEST_INFORowDeleted(this, new TB_TODAY_TEST_INFORowChangeEvent(((TB_TODAY_TEST_INFORow)(e.Row)), e.Action));
                }
            }

            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.TB_TODAY_TEST_INFORowDeleting != null)) {
                    this.TB_TODAY_TEST_INFORowDeleting(this, new TB_TODAY_TEST_INFORowChangeEvent(((TB_TODAY_TEST_INFORow)(e.Row)), e.Action));
                }
            }

            public void RemoveTB_TODAY_TEST_INFORow(TB_TODAY_TEST_INFORow row) {
                this.Rows.Remove(row);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        public partial class TB_TODAY_TEST_INFORow : global::System.Data.DataRow {

            private TB_TODAY_TEST_INFODataTable tableTB_TODAY_TEST_INFO;

            internal TB_TODAY_TEST_INFORow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableTB_TODAY_TEST_INFO = ((TB_TODAY_TEST_INFODataTable)(this.Table));
            }

            public string SAMPLE_CODE {
                get {
                    return ((string)(this[this.tableTB_TODAY_TEST_INFO.SAMPLE_CODEColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.SAMPLE_CODEColumn] = value;
                }
            }

            public string SAMPLE_ID {
                get {
                    return ((string)(this[this.tableTB_TODAY_TEST_INFO.SAMPLE_IDColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.SAMPLE_IDColumn] = value;
                }
            }

            public System.DateTime TEST_DATE {
                get {
                    return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_INFO.TEST_DATEColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.TEST_DATEColumn] = value;
                }
            }

            public string TEST_GROUP {
                get {
                    return ((string)(this[this.tableTB_TODAY_TEST_INFO.TEST_GROUPColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.TEST_GROUPColumn] = value;
                }
            }

            public string VALID_FLG {
                get {
                    return ((string)(this[this.tableTB_TODAY_TEST_INFO.VALID_FLGColumn]));
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.VALID_FLGColumn] = value;
                }
            }

            public string ORDER_ID {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.ORDER_IDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.ORDER_IDColumn] = value;
                }
            }

            public string ORDER_TYPE {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.ORDER_TYPEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.ORDER_TYPEColumn] = value;
                }
            }

            public System.DateTime ORDER_DATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_INFO.ORDER_DATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.ORDER_DATEColumn] = value;
                }
            }

            public string DEP_ID {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.DEP_IDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.DEP_IDColumn] = value;
                }
            }

            public string DEPARTMENT {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.DEPARTMENTColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.DEPARTMENTColumn] = value;
                }
            }

            public string DOCTOR {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.DOCTORColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.DOCTORColumn] = value;
                }
            }

            public string TEST_TYPE {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.TEST_TYPEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.TEST_TYPEColumn] = value;
                }
            }

            public string SAMPLE_TYPE {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.SAMPLE_TYPEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.SAMPLE_TYPEColumn] = value;
                }
            }

            public string TEST_METHOD {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.TEST_METHODColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.TEST_METHODColumn] = value;
                }
            }

            public System.DateTime REQ_TESTDATE {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_INFO.REQ_TESTDATEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.REQ_TESTDATEColumn] = value;
                }
            }

            public string DIS_CODE {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.DIS_CODEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.DIS_CODEColumn] = value;
                }
            }

            public string DISEASE {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.DISEASEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.DISEASEColumn] = value;
                }
            }

            public string PATIENT_ID {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.PATIENT_IDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.PATIENT_IDColumn] = value;
                }
            }

            public string MED_REC_NO {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.MED_REC_NOColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.MED_REC_NOColumn] = value;
                }
            }

            public string PATIENT_TYPE {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.PATIENT_TYPEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.PATIENT_TYPEColumn] = value;
                }
            }

            public string NAME {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.NAMEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.NAMEColumn] = value;
                }
            }

            public string GENDER {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.GENDERColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.GENDERColumn] = value;
                }
            }

            public System.DateTime BIRTHDAY {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableTB_TODAY_TEST_INFO.BIRTHDAYColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.BIRTHDAYColumn] = value;
                }
            }

            public string REC_AGE {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.REC_AGEColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.REC_AGEColumn] = value;
                }
            }

            public string FOLK_NO {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.FOLK_NOColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.FOLK_NOColumn] = value;
                }
            }

            public string DISTRICT_NO {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.DISTRICT_NOColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.DISTRICT_NOColumn] = value;
                }
            }

            public string WARD {
                get {
                    try {
                        return ((string)(this[this.tableTB_TODAY_TEST_INFO.WARDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("无法获取值，因为它是 DBNull。", e);
                    }
                }
                set {
                    this[this.tableTB_TODAY_TEST_INFO.WARDColumn] = value;
                }
            }
        }
    }
}

#pragma warning restore 1591
