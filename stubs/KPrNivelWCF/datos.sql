create table usuarios(usuario text primary key, clave text, empresa text);
insert into usuarios values('admin', 'admin', 'EMP01');
create table programas(codigo text primary key, ruta text, salidas integer);
insert into programas values('NOM001', 'C:\Kactus\Nomina.exe', 0);
insert into programas values('CON001', 'C:\Kactus\Contabilidad.exe', 0);
insert into programas values('PER001', 'C:\Kactus\Personal.exe', 0);
create table rmt(id integer primary key, datos text);
