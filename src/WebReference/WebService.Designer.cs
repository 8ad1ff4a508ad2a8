namespace DalviTix.WebReference {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="teltadorBinding", Namespace="urn:WSDLTeltador")]
    public class WSDLTeltadorService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public WSDLTeltadorService() {
            this.Url = "http://webservice.example//soap//teltador.php";
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("BuyCardReturn")]
        public string BuyCard(object kiosk, object code, object init_date, object days_to_expire, object offer_id, object offer_price, object room, object currentUser, 
                object deposit, object money_types_id, object session_id) {
            object[] results = this.Invoke("BuyCard", new object[] {
                        kiosk,
                        code,
                        init_date,
                        days_to_expire,
                        offer_id,
                        offer_price,
                        room,
                        currentUser,
                        deposit,
                        money_types_id,
                        session_id});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginBuyCard(object kiosk, object code, object init_date, object days_to_expire, object offer_id, object offer_price, object room, object currentUser, 
                object deposit, object money_types_id, object session_id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("BuyCard", new object[] {
                        kiosk,
                        code,
                        init_date,
                        days_to_expire,
                        offer_id,
                        offer_price,
                        room,
                        currentUser,
                        deposit,
                        money_types_id,
                        session_id}, callback, asyncState);
        }
        
        public string EndBuyCard(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("ChangeRoomReturn")]
        public string ChangeRoom(string kiosk1, string code1, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string room1) {
            object[] results = this.Invoke("ChangeRoom", new object[] {
                        kiosk1,
                        code1,
                        room1});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginChangeRoom(string kiosk1, string code1, string room1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ChangeRoom", new object[] {
                        kiosk1,
                        code1,
                        room1}, callback, asyncState);
        }
        
        public string EndChangeRoom(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("DeviceInitReturn")]
        public string DeviceInit(string serial) {
            object[] results = this.Invoke("DeviceInit", new object[] {
                        serial});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginDeviceInit(string serial, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeviceInit", new object[] {
                        serial}, callback, asyncState);
        }
        
        public string EndDeviceInit(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("ExistCardReturn")]
        public string ExistCard(string kiosk1, string n_serie) {
            object[] results = this.Invoke("ExistCard", new object[] {
                        kiosk1,
                        n_serie});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginExistCard(string kiosk1, string n_serie, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ExistCard", new object[] {
                        kiosk1,
                        n_serie}, callback, asyncState);
        }
        
        public string EndExistCard(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("GetCompanyReturn")]
        public string GetCompany(object kiosk1) {
            object[] results = this.Invoke("GetCompany", new object[] {
                        kiosk1});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetCompany(object kiosk1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCompany", new object[] {
                        kiosk1}, callback, asyncState);
        }
        
        public string EndGetCompany(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("GetConfigReturn")]
        public string GetConfig(object kiosk1) {
            object[] results = this.Invoke("GetConfig", new object[] {
                        kiosk1});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetConfig(object kiosk1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetConfig", new object[] {
                        kiosk1}, callback, asyncState);
        }
        
        public string EndGetConfig(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("GetMoneyTypesReturn")]
        public string GetMoneyTypes(object kiosk1) {
            object[] results = this.Invoke("GetMoneyTypes", new object[] {
                        kiosk1});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetMoneyTypes(object kiosk1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMoneyTypes", new object[] {
                        kiosk1}, callback, asyncState);
        }
        
        public string EndGetMoneyTypes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("GetOffersReturn")]
        public string GetOffers(object kiosk1) {
            object[] results = this.Invoke("GetOffers", new object[] {
                        kiosk1});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetOffers(object kiosk1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetOffers", new object[] {
                        kiosk1}, callback, asyncState);
        }
        
        public string EndGetOffers(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("GetRoomsReturn")]
        public string GetRooms(object kiosk1) {
            object[] results = this.Invoke("GetRooms", new object[] {
                        kiosk1});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetRooms(object kiosk1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRooms", new object[] {
                        kiosk1}, callback, asyncState);
        }
        
        public string EndGetRooms(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("LastChangeReturn")]
        public string LastChange(string kiosk1) {
            object[] results = this.Invoke("LastChange", new object[] {
                        kiosk1});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginLastChange(string kiosk1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LastChange", new object[] {
                        kiosk1}, callback, asyncState);
        }
        
        public string EndLastChange(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("LoginReturn")]
        public string Login(string kiosk1, string user, string password) {
            object[] results = this.Invoke("Login", new object[] {
                        kiosk1,
                        user,
                        password});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginLogin(string kiosk1, string user, string password, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Login", new object[] {
                        kiosk1,
                        user,
                        password}, callback, asyncState);
        }
        
        public string EndLogin(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("RechargeCardReturn")]
        public string RechargeCard(object kiosk1, object code1, object init_date1, object days_to_expire1, object offer_id1, object offer_price1, object room1, object currentUser1, object deposit1, object money_types_id1, object session_id1, object payment_object_id) {
            object[] results = this.Invoke("RechargeCard", new object[] {
                        kiosk1,
                        code1,
                        init_date1,
                        days_to_expire1,
                        offer_id1,
                        offer_price1,
                        room1,
                        currentUser1,
                        deposit1,
                        money_types_id1,
                        session_id1,
                        payment_object_id});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginRechargeCard(object kiosk1, object code1, object init_date1, object days_to_expire1, object offer_id1, object offer_price1, object room1, object currentUser1, object deposit1, object money_types_id1, object session_id1, object payment_object_id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RechargeCard", new object[] {
                        kiosk1,
                        code1,
                        init_date1,
                        days_to_expire1,
                        offer_id1,
                        offer_price1,
                        room1,
                        currentUser1,
                        deposit1,
                        money_types_id1,
                        session_id1,
                        payment_object_id}, callback, asyncState);
        }
        
        public string EndRechargeCard(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("ReturnCardReturn")]
        public string ReturnCard(object kiosk1, object code1, object init_date1, object offer_id1, object _balance, object currentUser1, object deposit1, object money_types_id1, object session_id1, object payment_object_id1) {
            object[] results = this.Invoke("ReturnCard", new object[] {
                        kiosk1,
                        code1,
                        init_date1,
                        offer_id1,
                        _balance,
                        currentUser1,
                        deposit1,
                        money_types_id1,
                        session_id1,
                        payment_object_id1});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginReturnCard(object kiosk1, object code1, object init_date1, object offer_id1, object _balance, object currentUser1, object deposit1, object money_types_id1, object session_id1, object payment_object_id1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReturnCard", new object[] {
                        kiosk1,
                        code1,
                        init_date1,
                        offer_id1,
                        _balance,
                        currentUser1,
                        deposit1,
                        money_types_id1,
                        session_id1,
                        payment_object_id1}, callback, asyncState);
        }
        
        public string EndReturnCard(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        [return: System.Xml.Serialization.SoapElementAttribute("SendRalvonoMailReturn")]
        public string SendRalvonoMail(string data) {
            object[] results = this.Invoke("SendRalvonoMail", new object[] {
                        data});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginSendRalvonoMail(string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendRalvonoMail", new object[] {
                        data}, callback, asyncState);
        }
        
        public string EndSendRalvonoMail(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:teltadorAction", RequestNamespace="urn:WSDLTeltador", ResponseNamespace="urn:WSDLTeltador")]
        public void conectar(object kiosk1) {
            this.Invoke("conectar", new object[] {
                        kiosk1});
        }
        
        public System.IAsyncResult Beginconectar(object kiosk1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("conectar", new object[] {
                        kiosk1}, callback, asyncState);
        }
        
        public void Endconectar(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
    }
}
