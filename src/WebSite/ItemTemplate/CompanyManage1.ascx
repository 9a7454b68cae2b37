<tr id="{CompanyID}">
    <td>{CompanyName}</td>
    <td>{MainDomain}</td>
    <td>{ContactName} {ContactPhone} {ContactEmail}</td>
    <td>{NumberOfUsers}</td>
    <td>{TotalMailSize}</td>
    <td>{Status}</td>
    <td>{StartTime} ~ {EndTime}</td>
    <td>
        <button style="{开通}" onclick="act('{CompanyID}', '开通')">开通</button>
        <button style="{暂停}" onclick="act('{CompanyID}', '暂停')">暂停</button>
        <button style="{恢复}" onclick="act('{CompanyID}', '恢复')">恢复</button>
        <button style="{删除}" onclick="act('{CompanyID}', '删除')">删除</button>
        <button style="{修改}" onclick="act('{CompanyID}', '修改')">修改</button>
    </td>
</tr>
