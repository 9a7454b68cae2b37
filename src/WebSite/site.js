// 页面共用：向当前页面POST，成功时调用done(data)，失败时在#message中显示错误
function post(data, done) {
    fetch(location.pathname, { method: 'POST', body: new URLSearchParams(data) })
        .then(function (response) { return response.json(); })
        .then(function (result) {
            document.getElementById('message').textContent = result.success ? '' : result.error;
            if (result.success) done(result.data);
        });
    return false;
}

// 修改表单的字段（CompanyInfo.FillWithHttpRequest按这些名字读取）
var fields = { CompanyName: '公司名称', MainDomain: '域名', ContactName: '联系人', ContactEmail: '联系邮箱',
    ContactPhone: '联系电话', ContactPhone2: '备用电话', CompanyAddress: '地址', NumberOfUsers: '用户数',
    TotalMailSize: '邮箱容量(MB)', ServiceMonth: '服务月数', StartTime: '开始日期', EndTime: '结束日期' };

// 行按钮：修改时打开由GetCompanyByID填好的表单，其他操作直接提交；结果交给页面的done(id, data)
function act(id, action, itemIndex) {
    if (action != '修改')
        return post({ action: action, CompanyID: id }, function (data) { done(id, data); });
    post({ action: 'GetCompanyByID', CompanyID: id }, function (company) {
        var form = document.getElementById('editForm'), html = '', name;
        for (name in fields)
            html += '<label>' + fields[name] + ' <input name="' + name + '"></label> ';
        form.innerHTML = html + '<button>保存</button>';
        for (name in fields)
            form[name].value = text(company[name]);
        form.onsubmit = function () {
            var data = new FormData(form);
            data.append('action', '修改');
            data.append('CompanyID', id);
            data.append('ItemIndex', itemIndex || 0);
            return post(data, function (result) { form.innerHTML = ''; done(id, result); });
        };
    });
}

// JSON中的值显示为文字，日期"/Date(毫秒)/"显示为yyyy-MM-dd；公元1000年以前的是DateTime.MinValue，即没有日期
function text(value) {
    var date = /\/Date\((-?\d+)\)\//.exec(value);
    if (date)
        return +date[1] < -30610224000000 ? '' : new Date(+date[1]).toISOString().substring(0, 10);
    return value == null ? '' : String(value);
}
