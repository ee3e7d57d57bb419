-- Store version 3.4 to 3.5: the faces table and the version row; safe to run again.
create table if not exists faces (id text primary key, original_data blob, converted_data blob, last_modified text);
insert or replace into settings(id, scope, name, value) values('3B2C589B', '[app]', 'DB_VERSION', '3.5');
